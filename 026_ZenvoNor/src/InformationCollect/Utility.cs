using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.InformationCollect
{
    /// <summary>
    /// Static helpers for filtering lists, checking collection targets and machines, and building
    /// short name strings for log messages.
    /// </summary>
    public class Utility
    {
        private const string ProviderNameSpace = "ZenvoNor.Provider.";

        /// <summary>
        /// get list of items converted to the target type from paramter list
        /// </summary>
        /// <param name="sourceList"></param>
        /// <returns></returns>
        public static List<U> convertTypeOfList<T, U>(List<T> sourceList)
            where T : class 
            where U : class
        {
            List<U> targetList = new List<U>();
            // A null source gives an empty list rather than null.
            if (sourceList != null)
            {
                foreach (T sourceItem in sourceList)
                {
                    // Items that are not a U become null through "as" and are dropped, so the
                    // result may be shorter than the source and never contains nulls.
                    U targetItem = sourceItem as U;
                    if (targetItem != null)
                    {
                        targetList.Add(targetItem);
                    }
                }
            }
            return targetList;
        }

        /// <summary>
        /// True when the two UUIDs name the same machine, in any of the byte orders that
        /// ZenvoNor.Utility.CreateUuidList reads a UUID in.
        /// </summary>
        public static bool EqualsUuid(Guid uuid, Guid other)
        {
            return ZenvoNor.Utility.CreateUuidList(uuid.ToByteArray()).Contains(other);
        }

        /// <summary>
        /// Judge the Target Type that should be map all target.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsTargetMapAll(CollectTargetMap t)
        {
            // True when the value shares any bit with AllTargets, not only when all of its bits
            // are set.
            return ((t & CollectTargetMap.AllTargets) != 0);
        }

        /// <summary>
        /// 論理マシンかつ稼動中であるかを判定する。
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsLogicalAndRunning(Machine m)
        {
            // Both conditions must hold: the Logical subtype bit is set and the status is Running.
            return ((m.MachineSubType & MachineSubType.Logical) != 0 &&
                   (m.RunningStatus == RunningStatus.Running));
        }

        /// <summary>
        /// log メソッド用　取得対象共通。対象名称文字列。
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        public static string GetOperationTargetNames(IOperation op)
        {
            // A single-machine operation is checked first, so an operation implementing both
            // interfaces is logged by its one machine name.
            ISingleMachineOperation sOp = op as ISingleMachineOperation;
            if (sOp !=null)
            {
                return sOp.Machine.Name;
            }

            IMultiMachineOperation mOp = op as IMultiMachineOperation;
            if (mOp != null)
            {
                return GetMachineNamesForLog(mOp.TargetMachines);
            }
            
            // Operations of neither kind give an empty name string.
            return String.Empty;
        }

        protected internal static string GetOperationNamesString(IOperation[] operations)
        {
            if (operations == null || operations.Length == 0)
            {
                return String.Empty;
            }

            StringBuilder opSb = new StringBuilder();
            
            foreach (IOperation op in operations)
            {
                string opName = op.GetType().FullName;
                // Type names are logged relative to the provider namespace, e.g.
                // "ZenvoNor.Provider.X.Op" becomes "X.Op".
                opName = opName.Replace(ProviderNameSpace, String.Empty);
                opSb.Append(opName + ",");
            }

            // Removes the separator left after the last name.
            return opSb.ToString().TrimEnd(new char[] { ',' });
        }

        protected internal static string GetOperationNameString(IOperation operation)
        {
            return GetOperationNamesString(new IOperation[]{operation});
        }

        /// <summary>
        /// UI表示失敗ログ表示用名称文字列取得
        /// </summary>
        /// <param name="machines"></param>
        /// <returns></returns>
        public static string GetMachineNamesForLog(Machine[] machines)
        {
            // Caps the log text: with 12 machines only the first 10 names are listed, followed by
            // " etc.".
            const int maxCount = 10;

            StringBuilder sb = new StringBuilder();

            for (int i = 0; ((i < maxCount) && (i < machines.Length)); i++)
            {
                sb.Append(machines[i].Name + ",");
            }

            if (machines.Length > maxCount)
            {
                sb.Append(" etc.");
            }

            // With more than 10 machines " etc." ends the text, so no trailing comma remains to
            // trim and the comma after the tenth name stays in place.
            return sb.ToString().TrimEnd(new char[] { ',' });
        }
    }
}
