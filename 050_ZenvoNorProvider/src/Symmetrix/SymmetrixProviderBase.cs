using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// Symmetrix プロバイダの操作の基底クラス。管理マネージャ（EM）は SYMCLI（symcfg, symdev, symmask）
    /// を実行するこのサーバ自身で、アレイの構成は SYMCLI の XML 出力（-output XML）から CMDB に写します。
    /// </summary>
    public abstract class SymmetrixProviderBase : StorageArrayProviderBase
    {
        /// <summary>
        /// コントローラ（FA ポート）の拡張パラメータ: ディレクタ名とポート番号（symmask の -dir と -p）
        /// </summary>
        internal const string DirNameKey = "STO_DIRNAME";
        internal const string PortNumKey = "STO_PORTNUM";

        /// <summary>
        /// SYMCLI の 1 コマンドの待ち時間（ミリ秒）と、時間切れの時の試行回数
        /// </summary>
        private const int CommandTimeout = 600000;
        private const int CommandRetry = 3;

        protected SymmetrixProviderBase(Manager manager, bool cancelSupported)
            : base(manager, cancelSupported)
        {
        }

        protected override void DebugLog(string methodName, DLevel level, string message)
        {
            SymmetrixProviderLog.DebugLog(methodName, level, message);
        }

        #region SYMCLI

        /// <summary>
        /// SYMCLI のコマンドを実行して標準出力を返します。終了コードが 0 以外なら SymcliErrorException
        /// （ErrId = 終了コード）、起動できなければ SymcliErrorException（ErrId 0、メッセージ付き）、
        /// 時間切れが続けば SymcliRetryOverException。
        /// </summary>
        protected static string ExecuteCmd(string command, string arguments)
        {
            for (int retry = 0; retry < CommandRetry; retry++)
            {
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.DEBUG, string.Format("{0}: {1} {2}", Resources.TraceExecuteCmd, command, arguments));
                int exitCode;
                string output, error;
                bool answered;
                try
                {
                    answered = RunCommand(command, arguments, CommandTimeout, out exitCode, out output, out error);
                }
                catch (Exception e)
                {
                    throw new SymcliErrorException(string.Format("{0}: {1}", command, e.Message));
                }
                if (!answered)
                {
                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.WARNING, string.Format("{0} {1}: no answer, retry {2}", command, arguments, retry + 1));
                    continue;
                }
                if (exitCode != 0)
                {
                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.ERROR, string.Format("{0} {1}: exit {2} {3}", command, arguments, exitCode, error));
                    throw new SymcliErrorException(exitCode);
                }
                return output;
            }
            throw new SymcliRetryOverException();
        }

        /// <summary>
        /// SYMCLI が実行できるか確かめます（symcfg の版表示）。実行できなければ操作例外。
        /// </summary>
        protected static void ExistCmdIf()
        {
            try
            {
                ExecuteCmd("symcfg.exe", "-version");
            }
            catch (SymcliErrorException e)
            {
                string message = string.Format(Resources.ErrorSymcliOperationFailed, e.ErrId == 0 ? e.Message : string.Format(Resources.ErrorID, e.ErrId));
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.ERROR, message);
                throw new OperationException(message);
            }
            catch (SymcliRetryOverException)
            {
                string message = string.Format(Resources.ErrorSymcliOperationFailed, Resources.ErrRetryTimeout);
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.ERROR, message);
                throw new OperationException(message);
            }
        }

        /// <summary>
        /// Symmetrix の管理マネージャは一つだけ登録できます。
        /// </summary>
        protected static void DuplicateManager(Manager manager, Transaction transaction)
        {
            foreach (Manager registered in transaction.GetDao<Dao.Manager>().Enumerate(manager.Type))
            {
                if (registered.ElementId != manager.ElementId)
                {
                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.ERROR, string.Format(Resources.ErrorManagerAlreadyExist, registered.ProductName));
                    throw new OperationException(string.Format(Resources.ErrorManagerAlreadyExist, registered.ProductName));
                }
            }
        }

        /// <summary>
        /// 管理マネージャのディスクアレイの種別を Symmetrix にします。
        /// </summary>
        protected static void ConvertedStorage(Manager manager)
        {
            ConvertedStorage(manager, Resources.Symmetrix);
        }

        #endregion

        #region 構成の解析（SYMCLI の XML 出力）

        private static XmlDocument LoadXml(string output)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(output);
            return document;
        }

        private static string Text(XmlNode node, string path)
        {
            XmlNode child = node.SelectSingleNode(path);
            return child == null ? null : child.InnerText.Trim();
        }

        /// <summary>
        /// FA ディレクタのポートのキー（例 "FA-7E:0"）
        /// </summary>
        private static string PortKey(string director, string port)
        {
            return director + ":" + port;
        }

        /// <summary>
        /// symcfg list の出力（Symm_Info の symid）から管理マネージャのディスクアレイを登録・更新して返します。
        /// アレイ番号（Number）は symid で、以後の -sid に使います。
        /// </summary>
        public static List<DiskArray> AnalyzeSymmId(string output, Manager manager, Transaction transaction)
        {
            Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
            List<DiskArray> registered = new List<DiskArray>(diskArrayDao.Enumerate(manager));
            List<DiskArray> result = new List<DiskArray>();
            foreach (XmlNode info in LoadXml(output).SelectNodes("//Symmetrix/Symm_Info"))
            {
                string symid = Text(info, "symid");
                if (string.IsNullOrEmpty(symid))
                {
                    continue;
                }
                DiskArray diskArray = registered.Find(da => da.Number == symid);
                bool create = (diskArray == null);
                if (create)
                {
                    diskArray = new DiskArray();
                    diskArray.Identifier = Guid.NewGuid();
                    diskArray.Number = symid;
                    diskArray.ManagedStatus = ManagedStatus.Managed;
                }
                diskArray.Name = symid;
                diskArray.SerialNumber = symid;
                diskArray.Type = Resources.Symmetrix;
                diskArray.Description = Text(info, "model");
                diskArray.HardwareStatus = HardwareStatus.Ready;
                if (create)
                {
                    diskArrayDao.Create(diskArray);
                    diskArrayDao.Connect(manager, new DiskArray[] { diskArray });
                }
                else
                {
                    diskArrayDao.Update(diskArray);
                }
                result.Add(diskArray);
            }
            return result;
        }

        /// <summary>
        /// symcfg list -FA ALL の出力から FA ポートの WWN を読みます（キーは PortKey、値はポートの WWN）。
        /// </summary>
        public static Dictionary<string, string> AnalyzeFa(string output, DiskArray diskArray, Transaction transaction)
        {
            Dictionary<string, string> ports = new Dictionary<string, string>();
            foreach (XmlNode director in LoadXml(output).SelectNodes("//Symmetrix/Director"))
            {
                string id = Text(director, "Dir_Info/id");
                if (string.IsNullOrEmpty(id))
                {
                    continue;
                }
                foreach (XmlNode port in director.SelectNodes("Port/Port_Info"))
                {
                    string number = Text(port, "port");
                    if (!string.IsNullOrEmpty(number))
                    {
                        ports[PortKey(id, number)] = Text(port, "port_wwn") ?? string.Empty;
                    }
                }
            }
            return ports;
        }

        /// <summary>
        /// symdev list の出力から各デバイスの容量（MB）を読みます（キーはデバイス名）。
        /// </summary>
        public static Dictionary<string, int> AnalyzeLdSize(string output)
        {
            Dictionary<string, int> sizes = new Dictionary<string, int>();
            foreach (XmlNode device in LoadXml(output).SelectNodes("//Symmetrix/Device"))
            {
                string name = Text(device, "Dev_Info/dev_name");
                int megabytes;
                if (!string.IsNullOrEmpty(name) && int.TryParse(Text(device, "Capacity/megabytes"), out megabytes))
                {
                    sizes[name] = megabytes;
                }
            }
            return sizes;
        }

        /// <summary>
        /// symcfg list -DIR ALL -address の出力から、FA ポートごとのディスクコントローラとその配下の
        /// デバイス（ディスクボリューム）を CMDB に登録・更新し、接続（LUN）を書いて返します。
        /// </summary>
        public static Dictionary<DiskController, List<DiskVolume>> AnalyzeDir(string output, DiskArray diskArray, Dictionary<string, int> sizes, Transaction transaction)
        {
            Dao.DiskController controllerDao = transaction.GetDao<Dao.DiskController>();
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            List<DiskController> controllers = new List<DiskController>(controllerDao.Enumerate(diskArray));
            List<DiskVolume> volumes = new List<DiskVolume>(volumeDao.Enumerate(diskArray));
            Dictionary<DiskController, List<DiskVolume>> result = new Dictionary<DiskController, List<DiskVolume>>();

            foreach (XmlNode director in LoadXml(output).SelectNodes("//Symmetrix/Director"))
            {
                string id = Text(director, "Dir_Info/id");
                if (string.IsNullOrEmpty(id) || !id.StartsWith("FA", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                foreach (XmlNode port in director.SelectNodes("Port"))
                {
                    string number = Text(port, "Port_Info/port");
                    if (string.IsNullOrEmpty(number))
                    {
                        continue;
                    }
                    string name = PortKey(id, number);
                    DiskController controller = controllers.Find(dc => dc.Name == name);
                    if (controller == null)
                    {
                        controller = new DiskController();
                        controller.Identifier = Guid.NewGuid();
                        controller.Name = name;
                        controller.DiskArrayId = diskArray.ElementId;
                        controller.ExtendedParameters[DirNameKey] = id.Substring(id.IndexOf('-') + 1);
                        controller.ExtendedParameters[PortNumKey] = number;
                        controllerDao.Create(controller);
                        controllers.Add(controller);
                    }

                    List<DiskVolume> connected = new List<DiskVolume>(volumeDao.Enumerate(controller));
                    List<DiskVolume> portVolumes = new List<DiskVolume>();
                    foreach (XmlNode device in port.SelectNodes(".//Device"))
                    {
                        string devName = Text(device, "dev_name");
                        if (string.IsNullOrEmpty(devName))
                        {
                            continue;
                        }
                        DiskVolume volume = volumes.Find(dv => dv.Name == devName);
                        int size;
                        sizes.TryGetValue(devName, out size);
                        if (volume == null)
                        {
                            volume = new DiskVolume();
                            volume.Identifier = Guid.NewGuid();
                            volume.Name = devName;
                            volume.DiskArrayId = diskArray.ElementId;
                            volume.Number = ParseHex(devName);
                            volume.Size = size;
                            volume.ManagedStatus = ManagedStatus.Managed;
                            volumeDao.Create(volume);
                            volumes.Add(volume);
                        }
                        else if (volume.Size != size)
                        {
                            volume.Size = size;
                            volumeDao.Update(volume);
                        }
                        if (!connected.Exists(dv => dv.ElementId == volume.ElementId))
                        {
                            volumeDao.Connect(controller, volume, ParseHex(Text(device, "lun")));
                        }
                        portVolumes.Add(volume);
                    }
                    result[controller] = portVolumes;
                }
            }
            return result;
        }

        /// <summary>
        /// デバイス名・LUN（16 進）を数値にします。読めなければ -1。
        /// </summary>
        private static int ParseHex(string text)
        {
            int value;
            if (!string.IsNullOrEmpty(text) && int.TryParse(text, System.Globalization.NumberStyles.HexNumber, null, out value))
            {
                return value;
            }
            return -1;
        }

        /// <summary>
        /// symmask list logins の出力から、各 FA ポートにログインしている HBA（WWN が同じ HBA パーツ）を
        /// そのポートのディスクコントローラにつなぎます。
        /// </summary>
        public static void AnalyzeWwpn(string output, Dictionary<DiskController, List<DiskVolume>> controllers, Transaction transaction)
        {
            Dao.Parts partsDao = transaction.GetDao<Dao.Parts>();
            Dao.DiskController controllerDao = transaction.GetDao<Dao.DiskController>();
            List<Parts> hbas = new List<Parts>(partsDao.Enumerate(PartsType.Hba));
            foreach (XmlNode history in LoadXml(output).SelectNodes("//Symmetrix/Login_History"))
            {
                string name = PortKey(Text(history, "Port_Info/director"), Text(history, "Port_Info/port"));
                DiskController controller = null;
                foreach (DiskController dc in controllers.Keys)
                {
                    if (dc.Name == name)
                    {
                        controller = dc;
                        break;
                    }
                }
                if (controller == null)
                {
                    continue;
                }
                List<DiskController> dummy = new List<DiskController>() { controller };
                foreach (XmlNode login in history.SelectNodes("Login"))
                {
                    string wwn = Text(login, "originator_port_wwn");
                    if (string.IsNullOrEmpty(wwn))
                    {
                        continue;
                    }
                    foreach (Parts hba in hbas)
                    {
                        if (string.Equals(ToNoSeparator(hba.Address), wwn, StringComparison.OrdinalIgnoreCase) &&
                            !new List<DiskController>(controllerDao.Enumerate(hba)).Exists(dc => dc.ElementId == controller.ElementId))
                        {
                            controllerDao.Connect(hba, dummy);
                        }
                    }
                }
            }
        }

        #endregion

        #region CMDB から消えた構成の削除

        /// <summary>
        /// コントローラにつながるボリュームのうち、今回の出力にないものの接続を外します。
        /// </summary>
        public static void DeleteDBVolume(List<DiskVolume> collected, DiskController controller, Transaction transaction)
        {
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            List<DiskVolume> gone = new List<DiskVolume>();
            foreach (DiskVolume volume in volumeDao.Enumerate(controller))
            {
                if (!collected.Exists(dv => dv.ElementId == volume.ElementId))
                {
                    gone.Add(volume);
                }
            }
            if (gone.Count > 0)
            {
                volumeDao.Disconnect(controller, gone);
            }
        }

        /// <summary>
        /// ディスクアレイのコントローラのうち、今回の出力にないものを削除します。
        /// </summary>
        public static void DeleteDBController(DiskArray diskArray, Dictionary<DiskController, List<DiskVolume>> collected, Transaction transaction)
        {
            Dao.DiskController controllerDao = transaction.GetDao<Dao.DiskController>();
            foreach (DiskController controller in new List<DiskController>(controllerDao.Enumerate(diskArray)))
            {
                bool found = false;
                foreach (DiskController dc in collected.Keys)
                {
                    found |= dc.ElementId == controller.ElementId;
                }
                if (!found)
                {
                    controllerDao.Delete(controller);
                }
            }
        }

        /// <summary>
        /// ディスクアレイのデバイスポートのうち、今回の FA ポートにないものを削除します。
        /// </summary>
        public static void DeleteDevicePort(DiskArray diskArray, Dictionary<string, string> ports, Transaction transaction)
        {
            Dao.DevicePort portDao = transaction.GetDao<Dao.DevicePort>();
            foreach (DevicePort port in new List<DevicePort>(portDao.Enumerate(diskArray)))
            {
                if (!ports.ContainsKey(port.Name))
                {
                    portDao.Delete(port);
                }
            }
        }

        /// <summary>
        /// 管理マネージャのディスクアレイのうち、今回の symcfg list にないものを削除します。
        /// </summary>
        public static void DeleteDBArray(Manager manager, List<DiskArray> collected, Transaction transaction)
        {
            Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
            foreach (DiskArray diskArray in new List<DiskArray>(diskArrayDao.Enumerate(manager)))
            {
                if (!collected.Exists(da => da.ElementId == diskArray.ElementId))
                {
                    diskArrayDao.Delete(diskArray);
                }
            }
        }

        #endregion

        #region 構成変更（AddStorage / RemoveStorage）

        /// <summary>
        /// マシンプロファイルから HBA ごとのボリュームを返します（StorageArrayProviderBase.CreateHbaInfo の LUN を除いた形）。
        /// </summary>
        protected new Dictionary<Parts, List<DiskVolume>> CreateHbaInfo(Manager manager, MachineProfile machineProfile, ref List<DiskArray> diskArrays, Transaction transaction)
        {
            Dictionary<Parts, List<DiskVolume>> result = new Dictionary<Parts, List<DiskVolume>>();
            foreach (KeyValuePair<Parts, List<diskVolumeInfo>> pair in base.CreateHbaInfo(manager, machineProfile, ref diskArrays, transaction))
            {
                result.Add(pair.Key, pair.Value.ConvertAll(dv => dv.diskVolume));
            }
            return result;
        }

        #endregion
    }
}
