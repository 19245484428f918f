/*
 * Reuses UpdateCustomProperty's validation and replace-all update unchanged. It only turns the
 * role-permission check off and reports the operation name UpdateCustomProperty, keeping Operators
 * authority.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// マシンのカスタムプロパティを更新するサービスオペレーションクラス
    /// </summary>
    /// <remarks>Billing Searviceから使用されるため、Operatorロールのみ許可する</remarks>
    internal class UpdateCustomPropertyOfMachine : UpdateCustomProperty
    {
        /// <summary>
        /// The authority.
        /// </summary>
        ///
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// The check role permission.
        /// </summary>
        ///
        protected override bool CheckRolePermission
        {
            // Returns false where the base class returns true.
            get { return false; }
        }

        ///
        /// <summary>
        /// The name.
        /// </summary>
        ///
        protected override string Name
        {
            get { return "UpdateCustomProperty"; }
        }

        public UpdateCustomPropertyOfMachine(List<CustomProperty> customPropertyList)
            : base(customPropertyList)
        {
        }
    }
}
