/*
 * Parses a path string, with an optional schema prefix, into a typed designator of the virtual,
 * resource or operations kind. Designator, which is the schema followed by the path, is the
 * canonical form and the only thing Equals and GetHashCode use. The constructor throws HTTP
 * argument exceptions on bad input, and TryParse turns any exception into false. Split and
 * EnsureType work on an already parsed instance.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.WebConnector.Models
{
    public class PathDesignator
    {
        public static IEnumerable<PathDesignator> Create(IEnumerable<string> paths, PathDesignatorType defaultType)
        {
            // The first Distinct drops identical raw strings before parsing. The second compares
            // canonical Designators, so a path without a schema and the same path with the default
            // schema collapse into one element. ToArray forces parsing here, so a bad path throws
            // from Create rather than later during enumeration.
            return paths.Distinct().Select(e => new PathDesignator(e, defaultType)).Distinct().ToArray();
        }

        /// <summary>
        /// Any exception from the constructor yields false, with result left null.
        /// </summary>
        public static bool TryParse(string designator, out PathDesignator result, PathDesignatorType defaultType)
        {
            result = null;
            try
            {
                result = new PathDesignator(designator, defaultType);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        public string RawDesignator { get; private set; }

        public string Designator { get; private set; }
        public PathDesignatorType Type { get; private set; }
        public string Schema { get; private set; }
        public string FullPath { get; private set; }

        public string VirtualManagerName { get; private set; }
        public string DatacenterName { get; private set; }
        public string VMServerName { get; private set; }

        public PathDesignator(string designator, PathDesignatorType defaultType)
        {
            // Blank input is rejected before any schema extraction.
            if (designator.IsBlank())
                throw new HttpArgumentNullException("Path", designator);

            RawDesignator = designator;

            string schema = "";
            string path = PathUtils.ExtractSchema(designator, out schema);

            if (schema == "operation")
                schema = "operations";

            // A path with no schema takes the default type's lowercase name plus a colon, so that
            // it matches one of the switch cases below.
            if (schema == "")
                schema = defaultType.ToLowerString() + ":";

            switch (schema)
            {
                case "virtual:":
                    {
                        Type = PathDesignatorType.Virtual;

                        // Only the first three tokens are kept, as manager, datacenter and server
                        // names. When there are fewer tokens, the later names stay null.
                        var tokens = PathUtils.Split(path, 4);
                        if (tokens.Length > 0)
                            VirtualManagerName = tokens[0];
                        if (tokens.Length > 1)
                            DatacenterName = tokens[1];
                        if (tokens.Length > 2)
                            VMServerName = tokens[2];

                        break;
                    }
                case "resource:":
                    {
                        Type = PathDesignatorType.Resource;
                        break;
                    }
                case "operations:":
                    {
                        Type = PathDesignatorType.Operations;
                        break;
                    }
                // Unrecognized schemas are rejected, so a constructed instance always has one of
                // the three types.
                default:
                    throw new HttpInvalidArgumentException(string.Format("Invalid path: {0}", designator));
            }

            Schema = schema;
            FullPath = path;
            // Equality uses plain string Equals on this value, so it is case-sensitive and
            // includes the schema.
            Designator = schema + path;
        }

        /// <summary>
        /// Splits FullPath, which carries no schema. Normalization through PathUtils runs only when
        /// normalize is true.
        /// </summary>
        public string[] Split(bool normalize = true)
        {
            string path = FullPath;
            if (normalize)
            {
                path = PathUtils.Normalize(path);
            }

            return PathUtils.Split(path);
        }

        /// <summary>
        /// Use this as a guard; it returns silently on a match and otherwise throws, naming the
        /// actual type and the raw input.
        /// </summary>
        public void EnsureType(PathDesignatorType expected)
        {
            if (expected == Type)
                return;

            throw new HttpInvalidArgumentException(string.Format("{0} view path not supported: {1}", this.Type, this.RawDesignator));
        }

        /// <summary>
        /// The runtime types must match exactly, so an instance of a derived class never equals a
        /// base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;

            return this.Designator.Equals((obj as PathDesignator).Designator);
        }

        public override int GetHashCode()
        {
            return this.Designator.GetHashCode();
        }

        public override string ToString()
        {
            return Designator;
        }
    }
}
