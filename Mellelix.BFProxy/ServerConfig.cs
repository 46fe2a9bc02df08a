/*
 * Reads the names of the databases the server offers from ServerConfig.xml beside the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Mellelix.BFProxy
{
    /// <summary>The server config: ServerConfig.xml, shipped beside this assembly.</summary>
    public static class ServerConfig
    {
        public static List<string> GetDatabases()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(ServerConfig).Assembly.Location), "ServerConfig.xml");
            // The file is loaded again on every call; names are trimmed, and DataStore.Open
            // compares them ignoring case.
            return XDocument.Load(path).Root.Elements("Database").Select(x => x.Value.Trim()).ToList();
        }
    }
}
