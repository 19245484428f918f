// Build glue of the web console (Web.config <globalization resourceProviderFactoryType>): the pages' global
// resources (GetGlobalResourceObject("Images"|"Messages"|…)) are 061's Resources/*.resx, which compile into
// ZenvoNor.dll as Resources.<class>.resources; the site has no App_GlobalResources (Mono builds those with
// warnings as errors, and their Resources.<class> types would clash with the library's). A class the library
// doesn't hold, and every local resource, are handed back to ASP.NET's own provider (null).
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Web.Compilation;

namespace WebConsole
{
    public class GlobalResourceProviderFactory : ResourceProviderFactory
    {
        private static readonly Assembly Library = typeof(global::Resources.Images).Assembly;

        public override IResourceProvider CreateGlobalResourceProvider(string classKey)
        {
            return Library.GetManifestResourceInfo(classKey + ".resources") == null ? null : new Provider(classKey);
        }

        public override IResourceProvider CreateLocalResourceProvider(string virtualPath)
        {
            return null;
        }

        private class Provider : IResourceProvider
        {
            private readonly string name;
            private readonly ResourceManager manager;

            public Provider(string name)
            {
                this.name = name;
                manager = new ResourceManager(name, Library);
            }

            public object GetObject(string resourceKey, CultureInfo culture)
            {
                return manager.GetObject(resourceKey, culture);
            }

            public IResourceReader ResourceReader
            {
                get { return new ResourceReader(Library.GetManifestResourceStream(name + ".resources")); }
            }
        }
    }
}
