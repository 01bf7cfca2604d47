/*
 * Keeps, for each database URI, a version id and the set of external routes that were online when
 * that id was last confirmed, and stores them in a file. The constructor loads that file through
 * Restore. Get reads a stored id. IsValid compares an id with the stored one and checks the cached
 * routes against the router's routing table. MakeValid records the id, adds the routes that are
 * online now, and writes the whole store back through Save. The dictionary is guarded by one lock
 * object, and the routing table is locked separately while it is walked.
 */
using Fenrevel.Core.Files;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Fenrevel.RennoVex.Network
{
    /// <summary>
    /// One stored entry: the confirmed version id and the route keys cached for it.
    /// </summary>
    internal sealed class SavedData
    {
        internal string Version { get; set; } = string.Empty;
        /// <summary>
        /// Used as a sorted set: only the keys are read, and every value written in this file is 1.
        /// </summary>
        internal SortedList<string, int> CachedUris { get; } = new();
    }


    /// <summary>
    /// This stored the unique identifier and cached matching URI's for databases keyed by URI.
    /// </summary>
    public sealed class DBVersionStore
    {
        private readonly Router _router;
        /// <summary>
        /// Guards Current. Monitor locks are re-entrant, so MakeValid can call IsValid and Save
        /// while it already holds this lock.
        /// </summary>
        private readonly object _lock = new();
        private Dictionary<string, SavedData> Current { get; } = new();


        /// <summary>
        /// The name of the file on the disk.
        /// </summary>
        public string FileName { get; }


        /// <summary>
        /// Constructor
        /// </summary>
        public DBVersionStore(string fileName, Router router)
        {
            _router = router;
            FileName = fileName;
            // Runs at construction, so Get and IsValid see what was saved before. If the file
            // cannot be read, Current stays empty.
            Restore();
        }


        /// <summary>
        /// Get the unique id for the given uri.
        /// </summary>
        public string Get(string uri)
        {
            lock (_lock)
            {
                if (Current.TryGetValue(uri, out SavedData? data))
                {
                    return data.Version;
                }
            }

            // An unknown uri gives an empty string, not null.
            return string.Empty;
        }
        

        /// <summary>
        /// Returns true if the id is for the given uri and the db is valid.
        /// </summary>
        public bool IsValid(string uri, string id)
        {
            lock (_lock)
            {
                if (Current.TryGetValue(uri, out SavedData? data))
                {
                    //first check version
                    if (data.Version != id)
                    {
                        return false;
                    }

                    //Now the uris cached are valid
                    lock (_router.RoutingTable)
                    {
                        foreach (KeyValuePair<string, Route> item in _router.RoutingTable)
                        {
                            // The check needs the cache to contain every route that is online and
                            // external right now. Offline or internal routes are ignored, and
                            // cached keys that are no longer in the table do not matter. Example:
                            // cached {a,b}, with a and c online and external, returns false
                            // because of c.
                            if (item.Value.Online && item.Value.IsExternal && !data.CachedUris.ContainsKey(item.Key))
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }
            }

            // A uri that was never stored is never valid.
            return false;
        }


        /// <summary>
        /// Takes the pair and updates the dbpair with the uris of the currently online routes that are external.
        /// Save the results.
        /// </summary>
        public void MakeValid(string uri, string id)
        {
            //first we collect the uris of the currently online external routes
            List<string> uris = new();
            // Takes a snapshot of the table before taking _lock, so the routing table is not held
            // while the store is changed.
            lock (_router.RoutingTable)
            {
                foreach (KeyValuePair<string, Route> routePair in _router.RoutingTable)
                {
                    if (routePair.Value.Online && routePair.Value.IsExternal)
                    {
                        uris.Add(routePair.Key);
                    }
                }
            }
            lock (_lock)
            {
                // If the pair is already valid, the entry is left as it is, but Save still runs
                // below.
                if (!IsValid(uri, id))
                {
                    if (!Current.ContainsKey(uri))
                    {
                        Current[uri] = new SavedData();
                    }
                    else if (Current[uri].Version != id)
                    {
                        // A new id drops the keys cached for the old id. With the same id, the
                        // current routes are added to the old ones. Example: id v1 cached {a} with
                        // b now online: MakeValid(uri, v1) gives {a,b}, while MakeValid(uri, v2)
                        // gives {b}.
                        Current[uri].CachedUris.Clear();
                    }

                    SavedData data = Current[uri];
                    data.Version = id;
                    foreach (string s in uris)
                    {
                        data.CachedUris[s] = 1;
                    }

                    //Now we save it
                }

                // Writes the file on every call, even when nothing changed.
                Save();
            }
        }


        /// <summary>
        /// Save the file to the disk.
        /// </summary>
        private void Save()
        {
            lock (_lock)
            {
                // Builds data, then one DBVersion per uri holding URI, Version and one cachedURI
                // per cached key. This is the layout Restore reads back.
                XmlDocument doc = new();
                XmlElement root = doc.CreateElement("data");
                doc.AppendChild(root);
                foreach (KeyValuePair<string, SavedData> item1 in Current)
                {
                    XmlElement uri = doc.CreateElement("DBVersion");
                    root.AppendChild(uri);

                    XmlElement element = doc.CreateElement("URI");
                    element.InnerText = item1.Key;
                    uri.AppendChild(element);

                    element = doc.CreateElement("Version");
                    element.InnerText = item1.Value.Version;
                    uri.AppendChild(element);

                    foreach (KeyValuePair<string, int> item in item1.Value.CachedUris)
                    {
                        element = doc.CreateElement("cachedURI");
                        element.InnerText = item.Key;
                        uri.AppendChild(element);
                    }
                }

                MemoryStream stream = new();
                doc.Save(stream);
                // The XML bytes go through DataHash.Hash, and the result is the whole file
                // content. Restore reverses this with DataHash.Unhash.
                byte[] buffer = DataHash.Hash( stream.ToArray() );
                File.WriteAllBytes(FileName, buffer);
            }
        }


        /// <summary>
        /// Load any previous DB state from file - after verifying that the file hash is consistent.
        /// </summary>
        private void Restore()
        {
            lock (_lock)
            {
                byte[]? buffer = null;
                try
                {
                    buffer = File.ReadAllBytes(FileName);
                    // If the read fails with FileNotFoundException or another IOException, buffer
                    // stays null and the current state is kept.
                    buffer = DataHash.Unhash(buffer);
                }
                catch (FileNotFoundException)
                {
                    //This is invalid and will be resaved
                }
                catch (IOException)
                {
                    //This is invalid and will be resaved
                }

                if (buffer is not null)
                {
                    XmlDocument doc = new();
                    MemoryStream stream = new(buffer);
                    doc.Load(stream);
                    // Clearing happens only after the document has loaded, so a Load that throws
                    // leaves the earlier entries in place.
                    Current.Clear();
                    // Entries are read only when the document's first child node is an element.
                    if (doc.ChildNodes[0] is XmlElement root)
                    {
                        foreach (XmlNode node in root)
                        {
                            if (node.GetType() == typeof(XmlElement))
                            {
                                if (node as XmlElement is XmlElement element)
                                {
                                    if (element.Name == "DBVersion")
                                    {
                                        string? version = null;
                                        string? uri = null;
                                        foreach (XmlNode childNode in element)
                                        {
                                            if (childNode.GetType() == typeof(XmlElement))
                                            {
                                                if (childNode as XmlElement is XmlElement child)
                                                {
                                                    if (child.Name == "URI")
                                                    {
                                                        uri = child.InnerText;
                                                    }

                                                    if (child.Name == "Version")
                                                    {
                                                        version = child.InnerText;
                                                    }
                                                }
                                            }
                                        }

                                        // An entry without a non-empty URI and Version is skipped.
                                        // If either child appears more than once, the last one
                                        // wins.
                                        if (uri is not null && uri.Length != 0 && version is not null && version.Length != 0)
                                        {
                                            // A later DBVersion with the same URI replaces an
                                            // earlier one.
                                            Current[uri] = new SavedData();
                                            SavedData data = Current[uri];
                                            data.Version = version;
                                            // A second pass over the children collects cachedURI
                                            // only after URI and Version are known, so the order
                                            // of the child elements does not matter.
                                            foreach (XmlNode childNode in element)
                                            {
                                                if (childNode.GetType() == typeof(XmlElement))
                                                {
                                                    if (childNode as XmlElement is XmlElement child && child.Name == "cachedURI")
                                                    {
                                                        data.CachedUris.Add(child.InnerText, 1);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
