/*
 * Reads, checks and writes a text licence of key=value lines listing features, each with an
 * enabled flag and an expiry date, sealed by a salted SHA-1 hash from Crypt.Hash. The singleton
 * Instance loads Folders.LicenseFile as soon as the class is first used, taking whatever path
 * Folders holds at that moment. Load rehashes the lines before the Hash line and compares the
 * result, and sets Valid only when hash, holder and creation date were all found. Serialize emits
 * the same layout with the hash last, which is the order Load checks in.
 */
using System;
using System.Collections;
using log4net;
using System.Text;
using System.IO;
using Language;
using System.Security.Cryptography;

namespace Configuration
{
	
	public class SoftwareLicence
	{
        public enum FeatureId
        {
            FY,
            LO,
            SV,
            DV,
            IonFocus,
            InstallFirmware,
            ExportT90,
            LocalConfig,
            ChangeLanguage,
            T90,
            T90Test,
            CanUpdateFirmware,
            ChargeCurrent,
            VirtualDockingStationCAL
        };
        private static readonly ILog log = LogManager.GetLogger(typeof(SoftwareLicence));
        private static string _Salt = "LICENCE_SALT_PLACEHOLDER";
        private string _LicenceHolder;
		private string _LicenceHoldersName;
		private string _UserId;
		private string _WhenCreated;
		public ArrayList Features;
        bool _valid;

        /// <summary>
        /// Static initializers run in textual order, so log and _Salt, declared above, are already
        /// set when this constructor loads the file; moving this field above them would run the
        /// load with both still null.
        /// </summary>
        private static SoftwareLicence _instance = new SoftwareLicence();
        public static SoftwareLicence Instance { get { return _instance; } }
        private SoftwareLicence()
        {
            LoadFromFile("", Folders.LicenseFile);
        }
        /// <summary>
        /// A licence of the same format for another holder, such as an instrument's features.
        /// </summary>
        protected SoftwareLicence(string userId)
        {
            _UserId = userId;
            _LicenceHolder = userId;
            Features = new ArrayList();
        }

        public string LicenceHolder
        {
			get {return  _LicenceHolder;}
		}
		public string LicenceHoldersName
        {
            get { return _LicenceHoldersName; }
		}
        public string WhenCreated
        {
            get
            {
                if (_WhenCreated == null)
                {
                    return "";
                }
                return _WhenCreated; 
            }
        }
	public bool Valid()
	{ 
		return _valid; 
	}
	public void LoadFromFile(string userId, string fileName)
	{
		try
		{
			// Any failure to open or read the file is swallowed by the empty catch, leaving the
			// licence invalid and Features unchanged (null for a fresh singleton, which
			// FeatureEnabled allows for).
			_valid =false;
			StreamReader sr = new StreamReader(fileName);
			string data = sr.ReadToEnd();
			sr.Close();

			Load(userId, data);
		}
		catch
		{ 
			
		}
	}
	public void Create(string userId, string name)
	{
		// Replaces holder, name and features with three enabled features expiring six months from
		// now, then writes the serialized text to licence.isu relative to the working directory;
		// _valid is left as it was.
		_UserId = userId;
		_LicenceHolder = _UserId;
		_LicenceHoldersName=name;
		_WhenCreated=DateTime.Now.ToString();
		Features = new ArrayList ();


        Feature f;
        f = new Feature("FY");
        f.name = "Factory";
        f.enabled = true;
        f.ExpiryDate = System.DateTime.UtcNow.AddMonths(6);
        Features.Add(f);

        f = new Feature("LO");
        f.name = "Logo";
        f.enabled = true;
        f.ExpiryDate = System.DateTime.UtcNow.AddMonths(6);
        Features.Add(f);


        f = new Feature("SV");
        f.name = "Service";
        f.enabled = true;
        f.ExpiryDate = System.DateTime.UtcNow.AddMonths(6);
        Features.Add(f);

        string data = Serialize();

		TextWriter tw = new StreamWriter("licence.isu");
		tw.Write(data);
		tw.Close();
	}
	public void Load(string userId, string licenceData)
	{
		_valid= false;
		_UserId = userId;
		string serialno ="";
		string name = "";
		string when ="";
		string hash ="";
		Features = new ArrayList ();
		try
		{
			//parse items
			string[] lines = licenceData.Split("\n".ToCharArray ());
			int cnt =0;
			string hashCheck="";
			foreach(string sline in lines)
			{
				// Strips a trailing carriage return, so CRLF files hash and parse the same as LF
				// files.
				string line = sline.Trim("\r\n".ToCharArray());
				cnt++;
				//all items except hash
				if (! line.StartsWith("Hash="))
				{
					// Rebuilds the signed text as each non-Hash line plus a newline, matching the
					// text Serialize hashed.
					hashCheck= hashCheck + line + "\n";
				}
				//parse line
				string[] kv= line .Split ("=".ToCharArray ());
				// A line with no '=' or more than one is skipped by the parser but still counts
				// toward the hash.
				if (kv .Length == 2)
				{
					switch (kv[0])
					{
					case "LicenceHolder":
					case "SerialNo":
						serialno = kv[1];
						break;
					case "LicenceHoldersName":
						name = kv[1];
						break;
					case "WhenCreated":
						when= kv[1];
						break;
					case "Feature":
						//Data
						string[] data =kv[1].Split ("|".ToCharArray ());
						if (data.Length<3)
						{
							log.Error("Invalid feature" + kv[1]);
							throw new Exception("Invalid feature definition");
                        }
                        Feature f = new Feature(data[0]); 
                        f.name = data[1]; 
                        f.enabled = (data[2] =="1"); 
                        if (data.Length >3)
                        {
                            f.ExpiryDate = System.DateTime.Parse(data[3]);
                        }
                        else
                        {
                            f.ExpiryDate = System.DateTime.UtcNow.AddMonths(36);     // for old licenses
                        }
												
						Features.Add(f);
						
						break;
					case "Hash":
						//check
						string h = Crypt.Hash(hashCheck, _Salt);
						if (h!= kv[1])
						{
							log.Error("Invalid feature - md5 not match");
							throw new Exception("Invalid license file");
						}
						hash = kv[1];
						break;
					}
				}
			}
			// These checks run after the loop, so a missing field invalidates the licence even
			// when the hash matched.
			if (hash =="")
			{
				throw new Exception("Missing Hash");
			}
			if (serialno=="")
			{
				throw new Exception("Missing IRN");
			}
			if (when=="")
			{
				throw new Exception("Missing creation date");
			}
			_LicenceHolder= serialno;
			_LicenceHoldersName = name;
			_WhenCreated = when;
			_valid =true;
		}
		catch (Exception e)
		{
            // On any failure the parsed features are discarded, so every FeatureEnabled lookup
            // falls through to the command-line check; _valid stays false, and holder, name and
            // date keep their earlier values.
            log.Error("Exception processing feature file ", e);
			Features.Clear ();
		}
	}
	public bool FeatureEnabled(string featureId)
	{
        // The first feature whose id matches case-sensitively decides the result, so a disabled or
        // expired one returns false.
        if (Features != null)
        {
            foreach (Feature f in Features)
            {
                if (f.id == featureId)
                {
                    return f.Enabled();
                }
            }
        }
        // Element 0 is the program path, so args[1] is the first real argument. Passing -d there
        // enables only DV, and only when no feature entry for it exists.
        string[] args = System.Environment.GetCommandLineArgs ();
        if (args.Length >1  && args[1] == "-d" && featureId == "DV")
        {
            return true;
        }
        return false;
	}
    /// <summary>
    /// Sets whether the feature is in use. 
    /// If not present it will have no effect.
    /// </summary>
    public void SetFeature (string featureId, bool enabled, DateTime expiryDateUtc)
    {
        // Changes only the first feature with that id and never adds one; the change reaches disk
        // only through a later Serialize.
        if (Features != null)
        {
            
            foreach (Feature f in Features)
            {
                if (f.id == featureId)
                {
                    f.Set(enabled, expiryDateUtc);
                    break;
                }
            }
        }
    }
    public bool FeatureEnabled(FeatureId featureId)
    {
        if (Features != null)
        {
            foreach (Feature f in Features)
            {
                // Matches on the enum member's name, so ids in the file must spell it exactly,
                // e.g. ExportT90.
                if (f.id == featureId.ToString())
                {
                    return f.Enabled();
                }
            }
        }
        string[] args = System.Environment.GetCommandLineArgs();
        if (args.Length > 1 && args[1] == "-d" && featureId == FeatureId.DV)
        {
            return true;
        }
        return false;
	}
    public string Serialize()
    {   
        string data = "";
        // The holder line comes from _UserId, which Load sets from its argument rather than from
        // the file.
        data = data + "LicenceHolder=" + _UserId + "\n";
        data = data + "LicenceHoldersName=" + _LicenceHoldersName + "\n";
        if (_WhenCreated == null)
        {
            data = data + "WhenCreated=" + DateTime.Now.ToString() + "\n";
        }
        else
        {
            data = data + "WhenCreated=" + _WhenCreated + "\n";
        }
        if (Features != null)
        {
            foreach (Feature f in Features)
            {
                // Writes Enabled() rather than the raw flag, so an expired feature is saved as 0.
                // The expiry uses DateTime's culture-dependent default format, which Load reads
                // back with DateTime.Parse.
                data = data + "Feature=" + f.id + "|" + f.name + "|" + (f.Enabled() ? "1" : "0") + "|" + f.ExpiryDate + "\n";
            }
        }
        string hash = Crypt.Hash(data, _Salt);
        data = data + "Hash=" + hash;
        Console.WriteLine("file: " + data);
        return data;
    }
    /// <summary>
    /// Wraps the serialized licence in an XML element.
    /// </summary>
    public string SerializeAndWrap()
    {
        string result = "";
        result += "<licence>";
        result += "<serialNo>";
        result += _UserId;
        result += "</serialNo>";
        result += "<file><![CDATA[";
        result += Serialize();
        result += "]]></file>";
        result += "</licence>";
        return result;

    }
}
	public class Feature
	{
		public string id;
		public string name;
		public bool enabled;
		private string status;
        private DateTime _ExpiryDateUtc;
		public Feature (string id)
		{
			this.id =id;
		}
        public bool Expired()
        {
            return System.DateTime.UtcNow > _ExpiryDateUtc;
        }
		public string Status()
		{
			// A disabled feature reports Disabled whatever its expiry; only enabled features are
			// checked for expiry.
			if (enabled)
			{
                if (Expired())
                {
                    return Language.Language.Expired;
                }
                else
                {
                    return Language.Language.OK;
                }
			}
			else
			{
				return Language.Language.Disabled;
			}
		}
        public DateTime ExpiryDate
        {
            get { return _ExpiryDateUtc; }
            set { _ExpiryDateUtc = value; }
        }
		//enabled , and not expired
		public bool Enabled()
		{
			if (enabled)
			{
                if (Expired())
                {
                    return false;
                }
                else
                {
                    return true;
                }
			}
			else
			{
				return false;
			}
		}
        public void Set(bool enabled, DateTime expiryDateUtc)
        {
            this.enabled = enabled;
            _ExpiryDateUtc = expiryDateUtc;
			}
	}
	
	public class Crypt 
	{
	
		static public string Hash(string ToHash, string salt)
		{
			// ASCII gives one byte per character, which is why the buffer is sized from
			// ToHash.Length; characters outside ASCII become '?'.
			Encoder enc = System.Text.Encoding.ASCII.GetEncoder();
			ToHash= ToHash + salt;

			byte[] strArray = new byte[ToHash.Length];
			enc.GetBytes(ToHash.ToCharArray(), 0, ToHash.Length, strArray, 0, true);

			SHA1 sha1 = new SHA1CryptoServiceProvider();
			byte[] hashArray = sha1.ComputeHash(strArray);

			// SHA-1's 20 bytes become 40 lowercase hex digits (bytes 0A FF give "0aff"), the form
			// stored after Hash=.
			return BitConverter.ToString(hashArray).Replace("-","").ToLower();
		}
	}
	
}
