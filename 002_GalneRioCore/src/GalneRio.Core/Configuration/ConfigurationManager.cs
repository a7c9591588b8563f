using System;
using GalneRio.Core.Models;
using System.Reflection;
using System.IO;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GalneRio.Core.Configuration
{
    /// <summary>
    /// Reads settings from resources embedded in this assembly. Environment-specific resource names
    /// are built from the "environment" key in Environment.xml.
    /// </summary>
    public static class ConfigurationManager
    {
        /// <summary>
        /// Get Environment configuration from json file
        /// </summary>
        /// <returns>An EnvConfig model containing environment settings</returns>
        public static EnvConfig GetEnvConfig()
        {
            return GetConfigurationSettings<EnvConfig>("EnvConfig.json", "Environment");
        }

        /// <summary>
        /// Get a configuration value from an XML configuration file
        /// </summary>
        /// <param name="keyToExtract">string containing key value to retrieve</param>
        /// <returns>string containing values for the requested configuration key</returns>
        public static string GetConfigurationSettings(string keyToExtract)
        {
            // Manifest resource names are namespace-qualified, so the file must be embedded under
            // this exact name.
            string xmlconfigFileName = "GalneRio.Core.Configuration.Environment.xml";
            string content = string.Empty;
            try
            {
                content = string.Empty;
                var assembly = typeof(ConfigurationManager).GetTypeInfo().Assembly;
                // A missing resource gives a null stream. StreamReader then throws, and the catch
                // returns null.
                Stream stream = assembly.GetManifestResourceStream(xmlconfigFileName);
                string text = string.Empty;
                using (var reader = new System.IO.StreamReader(stream))
                {
                    text += reader.ReadToEnd();
                }

                XDocument doc = XDocument.Parse(text);

                // Expects <item key="..." value="..."/> elements under the root. First throws if
                // no key matches, which also ends in null.
                content = doc.Root.Elements("item")
                    .First(element => (string)element.Attribute("key") == keyToExtract)
                    .Attribute("value").Value.ToString();

                string UserName = string.Empty;

                // Blocks the caller until the user name is fetched.
                Task.Run(async () =>
                {
                    UserName = await GalneRio.Core.Utilities.UserUtil.GetUserName();
                }).Wait();

                //Check to see if the username starts with ***
                if (!string.IsNullOrEmpty(UserName) && UserName.Length > 3 && UserName.Substring(0, 3) == "***")
                {
                    //set the Client to the demo environment
                    content = "DEMO";
                }
                // The "***" override replaces the value for every key, not only "environment".
                return content;
            }
            catch (Exception)
            {
                // Any failure yields null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// Get configuration settings from an environment specific json file
        /// </summary>
        /// <param name="configFileName">Name of the json file to retrieve</param>
        /// <param name="ConfigType">Environment or Constant Config type</param>
        /// <returns>A generic class given the type specified</returns>
        public static T GetConfigurationSettings<T>(string configFileName, string ConfigType)
        {
            // A null environment concatenates as empty. For example, "DEMO", "Environment" and
            // "EnvConfig.json" give "GalneRio.Core.Configuration.DEMO.Environment.EnvConfig.json".
            string environment = GetConfigurationSettings("environment");
            try
            {
                string jsonConfigFileName = "GalneRio.Core.Configuration." + environment + "." + ConfigType + "." + configFileName;
                string content = string.Empty;
                var assembly = typeof(ConfigurationManager).GetTypeInfo().Assembly;
                Stream stream = assembly.GetManifestResourceStream(jsonConfigFileName);
                string text = string.Empty;
                using (var reader = new System.IO.StreamReader(stream))
                {
                    text += reader.ReadToEnd();
                }

                // Only these two file names are deserialized; any other returns default(T).
                // Convert.ChangeType throws unless T is exactly the matching model type, and the
                // catch turns that into default(T).
                switch (configFileName)
                {
                    case "EnvConfig.json":
                        return (T)Convert.ChangeType(JsonConvert.DeserializeObject<EnvConfig>(text), typeof(T));
                    case "APIConfig.json":
                        return (T)Convert.ChangeType(JsonConvert.DeserializeObject<APIConfig>(text), typeof(T));
                }

                return default(T);
                
            }
            catch (Exception)
            {
                // A missing resource or bad JSON returns default(T), which is null for class
                // types.
                return default(T);
            }
        }

        /// <summary>
        /// Get configuration settings from an environment specific json file that is not serialized
        /// </summary>
        /// <param name="configFileName">Name of the json file to retrieve</param>
        /// <param name="ConfigType">Environment or Constant Config type</param>
        /// <returns>A string containing the json retrieved from the embedded file</returns>
        public static string GetJsonFile(string configFileName, string ConfigType)
        {
            // Returns the raw JSON text without deserializing it.
            string environment = GetConfigurationSettings("environment");
            string jsonConfigFileName = "GalneRio.Core.Configuration." + environment + "." + ConfigType + "." + configFileName;
                string content = string.Empty;
            try
            {
                content = string.Empty;
                var assembly = typeof(ConfigurationManager).GetTypeInfo().Assembly;
                Stream stream = assembly.GetManifestResourceStream(jsonConfigFileName);
                string text = string.Empty;
                using (var reader = new System.IO.StreamReader(stream))
                {
                    text += reader.ReadToEnd();
                }
                return text;
            }
            catch (Exception)
            {

                // A missing resource or read failure returns null.
                return null;
            }

        }
    }
}
