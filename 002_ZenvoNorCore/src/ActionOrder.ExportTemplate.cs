/*
 * Packs and unpacks the arguments of the template export action: a ticket, a Scenario used as the
 * template, its ScenarioImage and the target DirectoryContents. ExportTemplateOrder creates the
 * order at a given index for use inside a sequence. ExportTemplate creates it at index 0 and
 * invokes it right away. ExportTemplateResult reads the four values back under the same names.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Core;

namespace ZenvoNor.Core
{
	public partial class ActionOrder
	{
		/// <summary>
		/// export the template. Handling of action exporting the template.
		/// </summary>
		/// <param name="ticket">ticket</param>
		/// <param name="template">Scenario to export</param>
        /// <param name="image">Image to export</param>
        [DescriptionAttribute("ja", "テンプレートのエクスポート", new string[] { "ticket", "template", "image", "folder" }, new string[] { "チケット", "エクスポートするテンプレート", "エクスポートするイメージ", "エクスポートするファイル" }, new string[] { "", "", "", "" }, new string[] { "VMGroup" }, "None")]
        [DescriptionAttribute("en", "export the template.", new string[] { "ticket", "template", "image", "folder" }, new string[] { "ticket", "Scenario to export", "Image to export", "The export files" }, new string[] { "", "", "", "" }, new string[] { "VMGroup" }, "None")]
		public static ActionOrder ExportTemplateOrder(Guid guid, int index, string ticket, Scenario template, ScenarioImage image, DirectoryContents folder)
		{
			// Parameter 3 is keyed "folder", the same name the DescriptionAttribute lines list
			// fourth. Only the ticket is passed as a String; template, image and folder go in as
			// Object.
			return new ActionOrder(guid, index, "ExportTemplate", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
				new ActionParameter(1, "template", ActionParameterType.Object, template),
				new ActionParameter(2, "image", ActionParameterType.Object, image),
				new ActionParameter(3, "folder", ActionParameterType.Object, folder)
			);
		}
		/// <summary>
		/// Result of ExportTemplate
		/// </summary>
		public static void ExportTemplateResult(ActionFrame order, ref string ticket, ref Scenario template, ref ScenarioImage image, ref DirectoryContents folder)
		{
			// Each lookup uses the Dictionary indexer, so a key absent from the frame throws
			// KeyNotFoundException rather than leaving the ref argument as it was. Values are
			// cast, not converted, so a stored object of another type throws InvalidCastException.
			Dictionary<string, object> param = order.Parameters;
			ticket = (string)param["ticket"];
			template = (Scenario)param["template"];
			image = (ScenarioImage)param["image"];
			folder = (DirectoryContents)param["folder"];
		}
		/// <summary>
		/// export the template.
		/// </summary>
		/// <param name="guid">GUID(設定すると二重実行を防げます。)</param>
		/// <param name="eventBase">親イベント</param>
		/// <param name="isSync">true:アクションの結果が取得出来るまで同期して待つ/false:非同期で即戻る</param>
		/// <param name="ticket">ticket</param>
		/// <param name="template">Scenario to export</param>
        /// <param name="image">Image to export</param>
        [DescriptionAttribute("ja", "テンプレートのエクスポート", new string[] { "ticket", "template", "image", "folder" }, new string[] { "チケット", "エクスポートするテンプレート", "エクスポートするイメージ", "エクスポートするファイル" }, new string[] { "", "", "", "" }, new string[] { "VMGroup" }, "None")]
        [DescriptionAttribute("en", "export the template.", new string[] { "ticket", "template", "image", "folder" }, new string[] { "ticket", "Scenario to export", "Image to export", "The export files" }, new string[] { "", "", "", "" }, new string[] { "VMGroup" }, "None")]
		public static Job ExportTemplate(Guid guid, EventBase[] eventBase, bool isSync, string ticket, Scenario template, ScenarioImage image, DirectoryContents folder)
		{
			// Mirrors ExportTemplateOrder with the index fixed at 0. The name strings must match
			// those used there so ExportTemplateResult can read an order made either way.
			ActionOrder actionOrder = new ActionOrder(guid, 0, "ExportTemplate", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
				new ActionParameter(1, "template", ActionParameterType.Object, template),
				new ActionParameter(2, "image", ActionParameterType.Object, image),
				new ActionParameter(3, "folder", ActionParameterType.Object, folder)
			);
			// Returns the Job from Invoke, passing the parent events and the sync flag through
			// unchanged.
			return actionOrder.Invoke(eventBase, isSync);
		}
	}
}
