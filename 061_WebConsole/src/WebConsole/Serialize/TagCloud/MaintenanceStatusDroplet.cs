/*
 * "2" gives the maintenance-on text. "1", null and any other keyword give the off text, so
 * unexpected input reads as maintenance off.
 */
namespace WebConsole.Serialize.TagCloud
{
    public class MaintenanceStatusDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            string str = this.Keyword;
            if (str != null)
            {
                switch (str)
                {
                    case "1":
                        return Resources.Messages.Tag_MaintenanceOFF;
                    case "2":
                        return Resources.Messages.Tag_MaintenanceON;
                }
            }
            return Resources.Messages.Tag_MaintenanceOFF;
        }
    }
}
