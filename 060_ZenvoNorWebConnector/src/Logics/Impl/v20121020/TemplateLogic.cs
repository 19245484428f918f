using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;

using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20130406;
using ZenvoNor.WebConnector.Models.Requests.v20120304;

using ZenvoNor.WebConnector.Models.Responses.v20121020;


namespace ZenvoNor.WebConnector.Logics.Impl.v20121020
{
	/// <summary>
	/// /system-templates/{path}に使用するビジネスロジック
	/// </summary>
	internal class TemplateLogic : LogicBase, ILogic
	{
		/// <summary>
		/// TemplateDetailを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual TemplateDetailBase CreateTemplateDetail()
		{
			// Virtual so later versions can return a derived template detail type.
			return new TemplateDetail();
		}

		/// <summary>
		/// The template as the API shows it: its name and cost, its image (name, VM server, master
		/// VM, VM mode, creation time) and its host profile; each version adds its machine profile.
		/// </summary>
		internal TemplateDetailBase CreateTemplateDetailFromCmdbModel( ZenvoNor.DataAccess.SoftwareDetail software )
		{
			var profileLogic = LogicFactory.Get<IProfileLogic>();
			var r = CreateTemplateDetail();
			r.Name = software.Name;
			r.Cost = software.Cost;
			var image = software.ScenarioImageId == System.Guid.Empty ? null : Client.QueryScenarioImage( software.ScenarioImageId );
			if ( image != null )
			{
				r.Image = image.Name;
				r.HostSystem = image.HostName;
				r.MasterVM = image.MasterMachineName;
				r.EnableVMMode = image.VmMode;
				r.CreateTime = image.CreateTime.ToRfc3339String();
			}
			r.HostProfile = profileLogic.CreateTemplateHostProfileFromCmdbModel( software.CustomProfile );
			SetTemplateDetailData( r, software, image );
			return r;
		}

		/// <summary>
		/// TemplateDetail固有の値を設定する
		/// </summary>
		internal virtual void SetTemplateDetailData( TemplateDetailBase r, ZenvoNor.DataAccess.SoftwareDetail software, ScenarioImage image )
		{
			( (TemplateDetail)r ).MachineProfile = LogicFactory.Get<IProfileLogic>().CreateMachineProfileFromCmdbModel( software.MachineProfile );
		}
	}
}
