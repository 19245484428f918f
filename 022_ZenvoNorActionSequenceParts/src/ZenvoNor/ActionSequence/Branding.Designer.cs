using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ZenvoNor.ActionSequence
{
	/// <summary>
	/// ブランド名などのローカライズされた文字列を参照するためのリソースクラスです。
	/// </summary>
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class Branding
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Branding()
		{
		}

		/// <summary>
		/// このクラスで使用されるキャッシュされた ResourceManager を返します。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager manager = new ResourceManager("ZenvoNor.ActionSequence.Branding", typeof(Branding).Assembly);
					resourceMan = manager;
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// リソース参照に使用するカルチャを取得または設定します。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		/// Esmpro に対応する文字列を取得します。
		/// </summary>
		internal static string Esmpro
		{
			get
			{
				return ResourceManager.GetString("Esmpro", resourceCulture);
			}
		}
	}
}
