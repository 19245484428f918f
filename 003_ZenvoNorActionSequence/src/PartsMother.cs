using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using ZenvoNor.ActionSequence.Parts;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// Registry of the parts (PartBase classes) an ActionSequence can call, by class name. Filled
    /// by ActionSequenceJobMain.Load from the assemblies in the module's directory.
    /// </summary>
    public class PartsMother
    {
        private static PartsMother instance = new PartsMother();

        private Dictionary<string, Type> parts = new Dictionary<string, Type>();

        private PartsMother()
        {
        }

        public static PartsMother GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Registers every concrete PartBase class of the .dll files in the directory (and of this
        /// assembly). A file that is no assembly or cannot be read is skipped.
        /// </summary>
        public void RegistParts(string directory)
        {
            List<Assembly> assemblies = new List<Assembly>();
            assemblies.Add(typeof(PartBase).Assembly);
            foreach (string file in Directory.GetFiles(directory, "*.dll"))
            {
                try
                {
                    assemblies.Add(Assembly.LoadFrom(file));
                }
                catch (BadImageFormatException)
                {
                }
                catch (FileLoadException)
                {
                }
            }

            lock (this.parts)
            {
                foreach (Assembly assembly in assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type type in types)
                    {
                        if (type == null || type.IsAbstract || !typeof(PartBase).IsAssignableFrom(type)) continue;
                        this.parts[type.Name] = type;
                    }
                }
            }
        }

        /// <summary>The class of the part, or null when no part has that name.</summary>
        public Type GetTypeInfo(string name)
        {
            Type type;
            lock (this.parts)
            {
                if (name == null || !this.parts.TryGetValue(name, out type)) return null;
            }
            return type;
        }

        /// <summary>The parameterless constructor of the part, or null when no part has that name.</summary>
        public ConstructorInfo GetConstructorInfo(string name)
        {
            Type type = GetTypeInfo(name);
            return type == null ? null : type.GetConstructor(Type.EmptyTypes);
        }
    }
}
