/*
 * Reads and updates service profile records through the service profile table adapter. Update
 * saves the profile through the base class first. It then follows the profile's ParentId to its
 * server definition and, when that definition is in use and has a machine, records the service
 * change in that machine's access history.
 */
using ZenvoNor.ConfigurationManagement.Adapter.ServiceProfileTableAdapters;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// サービスプロファイル管理クラス
    /// </summary>
    public class ServiceProfile : Element<ZenvoNor.Model.ServiceProfile>
    {
        internal ServiceProfile( Transaction session ) : base( session ) { TableAdapter = session.GetAdapter<TBL_ServiceProfileTableAdapter>(); }
        /// <summary>
        /// OSセットアップ情報のレコードを返却
        /// </summary>
        /// <param name="sdef">サーバ定義</param>
        /// <returns>指定したサーバ定義に紐付いたOSセットアップ情報 or null</returns>
        public Model.ServiceProfile Read( Model.ServerDefinition sdef )
        {
            return ReadModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), sdef, "sdef" );

                // The server definition is passed straight to the adapter, which selects the
                // profile bound to it; ReadModel gives back null when nothing matches.
                return ( TableAdapter as TBL_ServiceProfileTableAdapter ).Read( sdef );
            } );
        }
        public override void Update( Model.ServiceProfile profile )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), profile, "profile" );
            // The profile row is written before the history step, so the history update runs
            // against the saved profile.
            base.Update( profile );

            ModifyModel( delegate()
            {
                ServerDefinition svrdef = Session.GetDao<ServerDefinition>();
                Model.ServerDefinition def = svrdef.Read( profile.ParentId );
                // A missing definition or one whose UsedFlag is false ends the step quietly, and
                // the profile update still stands.
                if ( def == null || !def.UsedFlag ) return;
                
                var machine = Session.GetDao<Machine>();
                var m = machine.Read( def );
                if ( m != null )
                {
                    var hst = Session.GetDao<MachineAccessHistory>();
                    // The history entry is tied to both the machine and the profile just saved.
                    hst.UpdateServiceDate( m, profile );
                }
            } );
        }
    }
}
