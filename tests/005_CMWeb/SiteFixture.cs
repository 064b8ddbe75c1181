using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using MySqlConnector;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The web site, started once for the tests of the "Site" collection with the README's command
    /// (.ci/site-start) and stopped with .ci/site-stop when they end. It runs the build in
    /// 005_CMWeb/bin (the one this test run built) from a site folder of its own, .run/site-tests-PORT/site:
    /// links to the site's files and a Web.config whose connections point at databases of this run,
    /// cm_site_PORT (Base), cm_site_PORT_pending and cm_site_PORT_wh, dropped first and made anew
    /// by site-start from the schema scripts. Settings: CM_DB_PORT, the MariaDB server the other
    /// database tests use (default 3306); CM_TEST_SITE_PORT, the site's port (default 18090; the
    /// FastCGI server takes the next one).
    /// </summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// The functions ("Group:Function") that the site's database lists, written before the
        /// first log-on (the site reads the list once). Only these are checked against the
        /// employee's rights; the product grants every function its table does not list.
        /// </summary>
        public static readonly string[] Functions = { "Reports:Kits", "Reports:Red Flag",
            "Supplier:View Supplier",
            "Supplier:Add Supplier",
            "Supplier:Edit Supplier",
            "Database Utilities:RFID Definitions",
            "Misc:Data Manager (CMWeb)",
            "Purchasing:Inspect Purchased Items",
        };

        readonly string root, run, port, dbPort;
        bool stopped;

        public SiteFixture()
        {
            root = RepositoryRoot();
            dbPort = Environment.GetEnvironmentVariable("CM_DB_PORT") ?? "3306";
            port = Environment.GetEnvironmentVariable("CM_TEST_SITE_PORT") ?? "18090";
            run = Path.Combine(root, ".run", "site-tests-" + port);
            Database = "cm_site_" + port;
            Address = new Uri("http://127.0.0.1:" + port + "/");

            // A site left on the port by an interrupted run goes first.
            Script("site-stop");
            string site = Path.Combine(run, "site");
            string source = SiteFolder;
            var files = Directory.GetFileSystemEntries(source).Select(Path.GetFileName)
                .Where(f => f != "Web.config" && f != "src" && f != "obj" && !f.EndsWith(".csproj"));
            Bash("rm -rf site && mkdir site && ln -s " + string.Join(" ", files.Select(f => Quote(Path.Combine(source, f)))) + " site/");
            WriteConfig(Path.Combine(source, "Web.config"), Path.Combine(site, "Web.config"));

            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + dbPort + ";User ID=cribmaster;Password=cribmaster"))
            {
                connection.Open();
                foreach (string db in new[] { Database, Database + "_pending", Database + "_wh" })
                    using (var command = new MySqlCommand("DROP DATABASE IF EXISTS " + db, connection))
                        command.ExecuteNonQuery();
            }
            // The site's data folder (Options_DataPath: its pages' reports in Reports, the designer's
            // in Custom), set in the Base database before the site starts: the site reads it once.
            string data = Path.Combine(run, "data"), mariadb = "mariadb -h127.0.0.1 -P" + dbPort + " -ucribmaster -pcribmaster ";
            Bash("rm -rf data && mkdir -p data/Custom data/Reports && cp " + Quote(source) + "/Reports/* data/Reports/ && " + mariadb + "-e 'CREATE DATABASE " + Database + "' && " +
                mariadb + Database + " <" + Quote(Path.Combine(root, "003_ValviVikCribMasterData", "sql", "Base.sql")));
            Sql("INSERT INTO GLOBALSETTINGS (KeyName, String) VALUES ('Options_DataPath', @0)", data);

            if (!Script("site-start", "CM_SITE_DIR", site))
            {
                Dispose();
                throw new InvalidOperationException("The site did not start:\n" + File.ReadAllText(Path.Combine(run, "site-start.log")));
            }
            foreach (string function in Functions)
            {
                string[] name = function.Split(':');
                Sql("INSERT INTO FUNCTIONNAMES (FunctionGrpName, FunctionName) SELECT @0, NULL FROM DUAL WHERE NOT EXISTS (SELECT * FROM FUNCTIONNAMES WHERE FunctionGrpName = @0 AND FunctionName IS NULL);" +
                    "INSERT INTO FUNCTIONNAMES (FunctionGrpName, FunctionName) VALUES (@0, @1)", name[0], name[1]);
            }
        }

        /// <summary>Form fields from name, value pairs.</summary>
        public static Dictionary<string, string> Fields(params string[] pairs)
        {
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        /// <summary>The site's folder, 005_CMWeb (the tests' site links to its files).</summary>
        public static string SiteFolder
        {
            get { return Path.Combine(RepositoryRoot(), "005_CMWeb"); }
        }

        /// <summary>The port of the geocoding stand-in the site asks ($CM_GEOCODE_PORT, default 18750).</summary>
        public static int GeoCodePort
        {
            get { return int.Parse(Environment.GetEnvironmentVariable("CM_GEOCODE_PORT") ?? "18750"); }
        }

        /// <summary>The site's address (http://127.0.0.1:PORT/).</summary>
        public Uri Address { get; private set; }

        /// <summary>The site's "Base" database.</summary>
        public string Database { get; private set; }

        /// <summary>Runs SQL on the site's "Base" database (values as @0, @1, ...); the first value it gives.</summary>
        public object Sql(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + dbPort + ";Database=" + Database + ";User ID=cribmaster;Password=cribmaster;AllowUserVariables=true"))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection))
                {
                    for (int i = 0; i < values.Length; i++)
                        command.Parameters.AddWithValue("@" + i, values[i]);
                    return command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// An employee who logs on with the password: global access (every crib, primary rights)
        /// and a security group of its own holding the rights named (of <see cref="Functions"/>).
        /// </summary>
        public void AddEmployee(string id, string password, params string[] rights)
        {
            Sql("INSERT INTO EMPLOYEE (Id, Name, EmployeePassword, EmployeeAccessLevel) VALUES (@0, @0, @1, 3);" +
                "INSERT INTO SECURITYGRP (SecurityGrpName) VALUES (@0);" +
                "SET @grp = LAST_INSERT_ID();" +
                "INSERT INTO EMPLOYEESECURITY (EmployeeID, SecurityGrpId, ScopeType) VALUES (@0, @grp, 0);", id, password);
            foreach (string right in rights)
                Sql("INSERT INTO SECURITYGRPACCESS (SecurityGrpId, FunctionId) SELECT s.SecurityGrpId, f.FunctionId FROM SECURITYGRP s, FUNCTIONNAMES f " +
                    "WHERE s.SecurityGrpName = @0 AND CONCAT(f.FunctionGrpName, ':', f.FunctionName) = @1", id, right);
        }

        /// <summary>A new browser: its own cookies (session, log-on, anti-forgery).</summary>
        public SiteClient Client()
        {
            return new SiteClient(Address);
        }

        /// <summary>A browser logged on through the login form as the employee (on the home page).</summary>
        public SiteClient LogIn(string id, string password)
        {
            SiteClient client = Client();
            SitePage home = client.Submit(client.Get("Go/Account/Login/"), new Dictionary<string, string> { { "UserName", id }, { "Password", password } });
            if (home.Address.AbsolutePath != "/Go/Home/Index/")
                throw new InvalidOperationException("The log-on of " + id + " ended on " + home.Address + ":\n" + home.Html);
            return client;
        }

        public void Dispose()
        {
            if (!stopped)
                Script("site-stop");
            stopped = true;
        }

        static string RepositoryRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, ".ci", "site-start")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>The site's Web.config with the connections pointed at this run's databases.</summary>
        void WriteConfig(string from, string to)
        {
            XDocument config = XDocument.Load(from);
            foreach (XElement add in config.Root.Element("connectionStrings").Elements("add"))
            {
                string key = (string)add.Attribute("name");
                string db = key == "Base" ? Database : Database + "_" + key.ToLowerInvariant();
                add.SetAttributeValue("connectionString", "Data Source=127.0.0.1," + dbPort + ";Initial Catalog=" + db + ";User ID=cribmaster;Password=cribmaster");
            }
            foreach (XElement add in config.Root.Element("appSettings").Elements("add"))
                if ((string)add.Attribute("key") == "GeoCodeServiceUrl")
                    add.SetAttributeValue("value", "http://127.0.0.1:" + GeoCodePort + "/maps/api/geocode/xml");
            config.Save(to);
        }

        /// <summary>Runs .ci/NAME for the site's port (output in the run folder); whether it succeeded.</summary>
        bool Script(string name, params string[] environment)
        {
            var settings = new Dictionary<string, string> { { "CM_SITE_PORT", port } };
            for (int i = 0; i < environment.Length; i += 2)
                settings[environment[i]] = environment[i + 1];
            return Bash(Quote(Path.Combine(root, ".ci", name)) + " >" + name + ".log 2>&1", settings) == 0;
        }

        int Bash(string command, IDictionary<string, string> environment = null)
        {
            Directory.CreateDirectory(run);
            var start = new ProcessStartInfo("bash", "-c " + Quote(command)) { UseShellExecute = false, WorkingDirectory = run };
            start.EnvironmentVariables.Remove("CM_SITE_SCHEMAS");
            start.EnvironmentVariables.Remove("CM_SITE_FCGI_PORT");
            if (environment != null)
                foreach (var setting in environment)
                    start.EnvironmentVariables[setting.Key] = setting.Value;
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        static string Quote(string text)
        {
            return "'" + text.Replace("'", "'\\''") + "'";
        }
    }

    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>A browser of the site: keeps its cookies and follows redirects.</summary>
    public class SiteClient
    {
        readonly Uri site;
        readonly CookieContainer cookies = new CookieContainer();

        public SiteClient(Uri site)
        {
            this.site = site;
        }

        /// <summary>The page at the path (relative to the site's address).</summary>
        public SitePage Get(string path)
        {
            return Send(path, null, null);
        }

        /// <summary>Posts the fields to the path as a form.</summary>
        public SitePage Post(string path, IEnumerable<KeyValuePair<string, string>> fields)
        {
            string form = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
            return Send(path, Encoding.UTF8.GetBytes(form), "application/x-www-form-urlencoded");
        }

        /// <summary>
        /// Posts the page's first form with its hidden fields (the anti-forgery token, the model
        /// binder's CMModelUpdate) and the fields given.
        /// </summary>
        public SitePage Submit(SitePage page, IDictionary<string, string> fields)
        {
            Match form = Regex.Match(page.Html, "<form[^>]*action=\"([^\"]*)\"[^>]*>(.*?)</form>", RegexOptions.Singleline);
            if (!form.Success)
                throw new InvalidOperationException("No form on " + page.Address);
            var values = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(form.Groups[2].Value, "<input[^>]*>"))
            {
                string name = Attribute(input.Value, "name");
                if (Attribute(input.Value, "type") == "hidden" && name != null && !values.ContainsKey(name))
                    values[name] = Attribute(input.Value, "value") ?? string.Empty;
            }
            foreach (var field in fields)
                values[field.Key] = field.Value;
            return Post(HttpUtility.HtmlDecode(form.Groups[1].Value).TrimStart('/'), values);
        }

        /// <summary>
        /// Posts a form of the page as a browser does: every field with the page's value (ticked
        /// boxes only, a list's chosen option, a text area's text), the fields given in their place
        /// (or added). The form is the first whose action holds the text given.
        /// </summary>
        public SitePage SubmitForm(SitePage page, IDictionary<string, string> fields, string action = "")
        {
            Match form = Regex.Matches(page.Html, "<form[^>]*action=\"([^\"]*)\"[^>]*>(.*?)</form>", RegexOptions.Singleline).Cast<Match>()
                .FirstOrDefault(f => f.Groups[1].Value.Contains(action));
            if (form == null)
                throw new InvalidOperationException("No form " + action + " on " + page.Address);
            var values = new List<KeyValuePair<string, string>>();
            foreach (Match field in Regex.Matches(form.Groups[2].Value, "<input[^>]*>|<select[^>]*>.*?</select>|<textarea[^>]*>.*?</textarea>", RegexOptions.Singleline))
            {
                string tag = Regex.Match(field.Value, "<[^>]*>").Value, name = Attribute(tag, "name"), type = Attribute(tag, "type");
                if (name == null || type == "submit" || type == "button" || type == "file" || ((type == "checkbox" || type == "radio") && !tag.Contains(" checked")))
                    continue;
                string value;
                if (tag.StartsWith("<select"))
                {
                    Match option = Regex.Match(field.Value, "<option[^>]*selected[^>]*>([^<]*)|<option[^>]*>([^<]*)");
                    value = Attribute(option.Value, "value") ?? HttpUtility.HtmlDecode(option.Groups[1].Value + option.Groups[2].Value);
                }
                else
                    value = tag.StartsWith("<textarea") ? HttpUtility.HtmlDecode(Regex.Match(field.Value, ">(.*)</textarea>", RegexOptions.Singleline).Groups[1].Value)
                        : Attribute(tag, "value") ?? "";
                if (fields.ContainsKey(name))
                {
                    if (values.Any(v => v.Key == name))
                        continue;
                    value = fields[name];
                }
                values.Add(new KeyValuePair<string, string>(name, value));
            }
            values.AddRange(fields.Where(f => !values.Any(v => v.Key == f.Key)));
            return Post(HttpUtility.HtmlDecode(form.Groups[1].Value).TrimStart('/'), values);
        }

        static string Attribute(string tag, string name)
        {
            Match value = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : null;
        }

        /// <summary>Posts the body of the content type to the path (a GET without a body).</summary>
        public SitePage Send(string path, byte[] body, string contentType)
        {
            var request = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(site, path));
            request.CookieContainer = cookies;
            request.AllowAutoRedirect = true;
            // What a browser accepts: the permission check answers by it (no list failed there).
            request.Accept = "text/html,application/xhtml+xml,*/*";
            request.Timeout = 120000;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return new SitePage((int)response.StatusCode, response.ResponseUri, reader.ReadToEnd());
        }
    }

    /// <summary>A page the site answered with: its status, address (after redirects) and HTML.</summary>
    public class SitePage
    {
        public SitePage(int status, Uri address, string html)
        {
            Status = status;
            Address = address;
            Html = html;
        }

        public int Status { get; private set; }
        public Uri Address { get; private set; }
        public string Html { get; private set; }

        public string Title
        {
            get { return HttpUtility.HtmlDecode(Regex.Match(Html, "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value.Trim()); }
        }
    }
}
