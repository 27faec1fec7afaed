#!/usr/bin/env python3
"""SMTP stand-in: a plain mail server for the support request form (TechSupport.ctlSupport),
as these machines have no mail host. It listens on 127.0.0.1, accepts every message and stores
each one as it arrived (headers, body and attachments) in a .eml file in a folder. It does not
relay anything.

    python3 smtp_standin.py [--port 2525] [--dir mail]

The program finds it through options.ini:  [Servers]  SMTP=127.0.0.1:2525
"""
import argparse
import itertools
import os
import socketserver
import time

counter = itertools.count(1)


class SmtpHandler(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write((line + "\r\n").encode("ascii"))

    def handle(self):
        self.reply("220 localhost SMTP stand-in ready")
        sender, recipients = None, []
        while True:
            raw = self.rfile.readline()
            if not raw:
                return
            line = raw.decode("utf-8", "replace").rstrip("\r\n")
            verb = line[:4].upper()
            if verb in ("HELO", "EHLO"):
                self.reply("250 localhost")
            elif line.upper().startswith("MAIL FROM:"):
                sender, recipients = line[10:].strip(), []
                self.reply("250 OK")
            elif line.upper().startswith("RCPT TO:"):
                if sender is None:
                    self.reply("503 MAIL first")
                else:
                    recipients.append(line[8:].strip())
                    self.reply("250 OK")
            elif verb == "DATA":
                if not recipients:
                    self.reply("503 RCPT first")
                    continue
                self.reply("354 End data with <CR><LF>.<CR><LF>")
                lines = []
                while True:
                    raw = self.rfile.readline()
                    if not raw or raw in (b".\r\n", b".\n"):
                        break
                    lines.append(raw[1:] if raw.startswith(b"..") else raw)
                self.store(sender, recipients, b"".join(lines))
                sender, recipients = None, []
                self.reply("250 OK stored")
            elif verb == "RSET":
                sender, recipients = None, []
                self.reply("250 OK")
            elif verb == "NOOP":
                self.reply("250 OK")
            elif verb == "QUIT":
                self.reply("221 Bye")
                return
            else:
                self.reply("502 Command not implemented")

    def store(self, sender, recipients, data):
        name = time.strftime("%Y%m%d-%H%M%S") + "-%04d.eml" % next(counter)
        path = os.path.join(self.server.folder, name)
        with open(path, "wb") as f:
            f.write(("X-Envelope-From: %s\r\nX-Envelope-To: %s\r\n" % (sender, ", ".join(recipients))).encode("utf-8"))
            f.write(data)
        print("stored", path, flush=True)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    parser = argparse.ArgumentParser(description="SMTP stand-in that stores each message in a folder")
    parser.add_argument("--port", type=int, default=2525)
    parser.add_argument("--dir", default="mail")
    args = parser.parse_args()
    os.makedirs(args.dir, exist_ok=True)
    with Server(("127.0.0.1", args.port), SmtpHandler) as server:
        server.folder = args.dir
        print("SMTP stand-in on 127.0.0.1:%d, storing in %s" % (args.port, os.path.abspath(args.dir)), flush=True)
        server.serve_forever()


if __name__ == "__main__":
    main()
