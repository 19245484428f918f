using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Windows;

namespace ZenvoNor.Gui
{
    /// <summary>
    /// Name and version of the running console, read from its entry assembly, and the About dialog
    /// that shows them with the console's own lines (label, value).
    /// </summary>
    public class ProductInfo
    {
        public string ProductName { get; private set; }
        public string ProductVersion { get; private set; }

        public string ProductFullName
        {
            get { return string.Format("{0} {1}", ProductName, ProductVersion); }
        }

        public ProductInfo()
            : this(Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly())
        {
        }

        public ProductInfo(Assembly assembly)
        {
            var version = FileVersionInfo.GetVersionInfo(assembly.Location);
            ProductName = string.IsNullOrEmpty(version.ProductName) ? assembly.GetName().Name : version.ProductName;
            ProductVersion = string.IsNullOrEmpty(version.ProductVersion) ? assembly.GetName().Version.ToString() : version.ProductVersion;
        }

        /// <summary>Window title: the machine the console shows, then the product.</summary>
        public string CreateTitle(string machineName)
        {
            return string.IsNullOrEmpty(machineName) ? ProductFullName : string.Format("{0} - {1}", machineName, ProductFullName);
        }

        public void ShowAboutDialog(Window owner, OrderedDictionary lines)
        {
            var text = new StringBuilder(ProductFullName);
            if (lines != null)
            {
                foreach (System.Collections.DictionaryEntry line in lines)
                {
                    text.AppendLine().AppendFormat("{0}: {1}", line.Key, line.Value);
                }
            }
            if (owner != null)
            {
                MessageBox.Show(owner, text.ToString(), Properties.Resources.AboutWindow_Title);
            }
            else
            {
                MessageBox.Show(text.ToString(), Properties.Resources.AboutWindow_Title);
            }
        }
    }
}
