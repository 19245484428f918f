using ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Models {
   /// <summary>
   /// ロードバランサグループ情報モデル (what ILoadBalancerLogic.FindLoadBalancerGroup finds; its
   /// LoadBalancerGroup stays null when the group does not exist yet).
   /// </summary>
   public class LoadBalancerGroupModels {
      /// <summary>
      /// ロードバランサグループ
      /// </summary>
      public LoadBalancerGroup LoadBalancerGroup { get; set; }

      /// <summary>
      /// ロードバランサ (the group's device, which creating, updating and deleting the group name)
      /// </summary>
      public NetworkDevice LoadBalancer { get; set; }
   }
}
