using System.Web;
using System.Web.UI;

public partial class Operating_GroupPropertySetting : TALTANORPage
{
}
