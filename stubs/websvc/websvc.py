#!/usr/bin/env python3
"""Stand-in for the vendor's upgrade and licence web service (SOAP 1.1, namespace
http://tempuri.org/, the T1WSSoap contract that 007_Upgrade's WSClient calls).

GetLatestSoftware(type) answers the newest package of that type found in the packages
folder (layout <type>/<version>/<name>.zip, beside it releasenotes.txt; make_packages.py
builds one), and a plain GET of the returned PathToRelease serves the zip.
It is not a licence server: GetLicence and CreateLicence are always refused.

Usage: python3 websvc.py [port] [packages folder]   (or env WEBSVC_PORT, WEBSVC_PACKAGES)
Listens on 127.0.0.1 only; options.ini [Servers] Licence=http://127.0.0.1:<port>/T1WS.asmx
"""
import os
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
TEMPURI = "http://tempuri.org/"
HERE = os.path.dirname(os.path.abspath(__file__))
PACKAGES = os.path.abspath(sys.argv[2] if len(sys.argv) > 2 else
                           os.environ.get("WEBSVC_PACKAGES", os.path.join(HERE, "packages")))


def version_key(name):
    try:
        return tuple(int(p) for p in name.split("."))
    except ValueError:
        return None


def latest(software_type):
    """(version, zip path, release notes) of the newest package of that type, or None."""
    folder = os.path.join(PACKAGES, str(software_type))
    found = []
    if os.path.isdir(folder):
        for v in os.listdir(folder):
            vdir = os.path.join(folder, v)
            zips = sorted(f for f in os.listdir(vdir) if f.endswith(".zip")) if os.path.isdir(vdir) else []
            if version_key(v) is not None and zips:
                found.append((version_key(v), v, os.path.join(vdir, zips[0])))
    if not found:
        return None
    _, v, path = max(found)
    notes_file = os.path.join(os.path.dirname(path), "releasenotes.txt")
    notes = open(notes_file, encoding="utf-8").read() if os.path.exists(notes_file) else ""
    return v, path, notes


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def send(self, code, body, ctype):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = os.path.abspath(os.path.join(PACKAGES, self.path.split("?")[0].lstrip("/")))
        if path.startswith(PACKAGES + os.sep) and path.endswith(".zip") and os.path.isfile(path):
            with open(path, "rb") as f:
                self.send(200, f.read(), "application/zip")
        else:
            self.send(404, b"not found", "text/plain")

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            request = ET.fromstring(body).find("{%s}Body" % SOAP)[0]
            op = request.tag.split("}")[-1]
            args = {c.tag.split("}")[-1]: (c.text or "") for c in request}
        except (ET.ParseError, TypeError, IndexError):
            return self.fault("Bad SOAP request")
        if op == "GetLatestSoftware":
            result = self.latest_software(args.get("type", ""))
        elif op in ("GetLicence", "CreateLicence"):
            result = '<methodResponse xmlns=""><methodResult>Refused: this stand-in grants no licences</methodResult></methodResponse>'
        else:
            return self.fault("Operation %s is not served by this stand-in" % op)
        self.log_message("%s(%s)", op, args.get("type", args.get("serialNo", args.get("serialno", ""))))
        xml = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>'
               '<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse></soap:Body></soap:Envelope>'
               % (SOAP, op, TEMPURI, op, result, op, op))
        self.send(200, xml.encode("utf-8"), "text/xml; charset=utf-8")

    def latest_software(self, software_type):
        found = latest(software_type) if software_type.isdigit() else None
        if found is None:
            return '<methodResponse xmlns=""><methodResult>No software of type %s</methodResult></methodResponse>' % escape(software_type)
        version, path, notes = found
        url = "http://%s/%s" % (self.headers.get("Host", self.server.server_address[0]),
                                os.path.relpath(path, PACKAGES).replace(os.sep, "/"))
        return ('<methodResponse xmlns=""><methodResult>OK</methodResult><Software><ReleaseNo>%s</ReleaseNo>'
                '<PathToRelease>%s</PathToRelease><ReleaseNotes>%s</ReleaseNotes><SoftwareType>%s</SoftwareType>'
                '</Software></methodResponse>' % (version, escape(url), escape(notes), software_type))

    def fault(self, text):
        xml = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body><soap:Fault>'
               '<faultcode>soap:Client</faultcode><faultstring>%s</faultstring></soap:Fault></soap:Body></soap:Envelope>'
               % (SOAP, escape(text)))
        self.send(500, xml.encode("utf-8"), "text/xml; charset=utf-8")


if __name__ == "__main__":
    port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("WEBSVC_PORT", "8731"))
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("websvc stand-in on http://127.0.0.1:%d/T1WS.asmx serving %s" % (port, PACKAGES), flush=True)
    server.serve_forever()
