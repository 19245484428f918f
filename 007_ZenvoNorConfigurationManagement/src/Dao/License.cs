/*
 * Registers, removes, decodes and totals license keys, and applies license charges to virtual
 * machines. Parse turns a key into a byte array and then a Model.License, checking each field
 * against enum bits and range limits; GetLicenses and Enumerate re-parse every stored key, so all
 * readers see values taken from the key itself. Add and Delete check version, edition, expiry and
 * count rules before writing through the table adapter. GetTotalLicense sums the licenses whose
 * version is at least the media version, then adds usage counts from SQL run on the instance's
 * session connection and transaction. The static media version is loaded once, in its own
 * transaction, before any instance is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.LicenseTableAdapters;
using ZenvoNor.ConfigurationManagement.Properties;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    ///     ライセンスのデータアクセスレイヤの定義を行います。
    /// </summary>
    [HasAdapter(true)]
    public class License
    {
        /// <summary>
        /// Bit width passed to ValidateFlags: one byte for single-byte fields, and twice this for
        /// Option, whose value is built from two key bytes.
        /// </summary>
        private const int ByteBits = 8;                      // 1 バイトあたりのビット数

        /// <summary>
        /// Grace-day codes 0 to 250 are a number of days and 251 means one year; ValidateLimit
        /// rejects any other value and GetLimit turns the code into a deadline.
        /// </summary>
        private const int MaxLimitDay = 250;                 // 猶予日数の最大値
        private const int OneYearLimitDay = 251;             // 猶予日数が 1 年であることを示す内部値
        /// <summary>
        /// Upper bound used by ValidateMaxServer; MaxServer is built from two key bytes, so 65535
        /// is the largest value it can carry.
        /// </summary>
        private const int MaxServerNumber = 65535;           // 管理対象サーバ数の最大値
        private const int MaxManagedNumber = 65535;          // 管理機数の最大値
        /// <summary>
        /// A VM server row whose CpuSockets value is below this is still charged this many sockets
        /// in CountVmsLicense.
        /// </summary>
        private const int MinSocketCost = 1;                 // ソケット課金ライセンスの最小課金値
        /// <summary>
        /// Managed network-device count that GetTotalLicense grants when the main license's edition
        /// is Enterprise.
        /// </summary>
        private const int NetworkApplianceTargetsInEnterprise = 10;       // N8108-15x の同梱数

        private TBL_LicenseTableAdapter tableAdapter;        // ライセンスのデータアクセスレイヤの定義を行います。
        /// <summary>
        /// Both fields are filled by the constructor from one session; every instance query below
        /// runs on Session's connection and transaction.
        /// </summary>
        private Transaction dbSession;                       // トランザクションのデータアクセスレイヤの定義を行います。

        /// <summary>
        /// Static and shared by every instance; the static constructor fills it before first use,
        /// and ReadMediaVersion leaves it non-null even when the read fails.
        /// </summary>
        private static MediaVersion mediaVersion;            // 媒体の TALTANOR 版数

        private string RunningOsQuery
        {
            get
            {
                // Returns one row per machine with MachineId and the OS columns GetProfileOS
                // reads; it has no WHERE clause, so GetRunningOsQuery can append one.
                return "SELECT * FROM VIEW_HostProfileOSType";
            }
        }

        private string RunningVmsCpuQuery
        {
            get
            {
                // CountVmsLicense reads the CpuSockets column of each row and treats each row as
                // one VM server.
                return "SELECT * FROM VIEW_UsedVmsSockets";
            }
        }

        private string DiffCloneMachineQuery
        {
            get
            {
                // Counts machines that have both the diff-clone subtype bit and the
                // HddInstantRestore type bit set; the enum values are written into the bitwise
                // tests as integers, and the single column DiffClones is read by
                // CountDiffCloneLicense.
                return string.Format("SELECT Count(*) AS DiffClones FROM TBL_Machine WHERE (MachineSubType & {0}) > 0 AND (Type & {1}) > 0",
                                     (int)MachineSubType.DiffCloneMachine,
                                     (int)MachineType.HddInstantRestore);
            }
        }

        private string NetworkApplianceQuery
        {
            get
            {
                // Yields one count row that CountNetworkApplianceLicense charges as network-device
                // usage.
                return "SELECT COUNT(*) AS NetworkAppliances FROM VIEW_NetworkDeviceWithLicense ";
            }
        }

        private static string MediaVersionQuery
        {
            get
            {
                // Keeps only rows with the highest Revision; if several rows share it,
                // ReadMediaVersion keeps the last one the reader returns.
                return "SELECT TALTANOR, VPCC FROM TBL_MediaVersion WHERE Revision = (SELECT MAX(Revision) FROM TBL_MediaVersion)";
            }
        }

        /// <summary>
        /// Set only by the constructor from the session; internal visibility lets other code in the
        /// same assembly reach the adapter.
        /// </summary>
        internal TBL_LicenseTableAdapter TableAdapter
        {
            /// <summary>
            ///     アダプタオブジェクトを返却する参照を返します。
            /// </summary>
            get
            {
                return this.tableAdapter;
            }

            /// <summary>
            ///     アダプタオブジェクトを設定する参照を返します。
            /// </summary>
            set
            {
                this.tableAdapter = value;
            }
        }

        /// <summary>
        /// Private, so the transaction can only be supplied through the constructor.
        /// </summary>
        private Transaction Session
        {
            /// <summary>
            ///     <para>トランザクション</para>
            ///     <para>トランザクション オブジェクトを返却する参照を返します。</para>
            /// </summary>
            get
            {
                return this.dbSession;
            }

            /// <summary>
            ///     <para>トランザクション</para>
            ///     <para>トランザクション オブジェクトを設定する参照を返します。</para>
            /// </summary>
            set
            {
                this.dbSession = value;
            }
        }

        /// <summary>
        /// Static wrapper over the shared field, readable from static and instance code alike.
        /// </summary>
        private static MediaVersion MediaVersion
        {
            /// <summary>
            ///     <para> 媒体のSSC版数</para>
            ///     <para> TBL_MediaVersion テーブルから読み出した媒体のSSC版数</para>
            /// </summary>
            get
            {
                return mediaVersion;
            }

            /// <summary>
            ///     <para> 媒体のSSC版数</para>
            ///     <para> 媒体のSSC版数</para>
            /// </summary>
            set
            {
                mediaVersion = value;
            }
        }

        /// <summary>
        /// Builds a new list on each access. The order matters because GetProfileOS returns the
        /// first non-null, non-zero column, so HostCustomOsType wins over the model, group and
        /// scenario columns, and GroupOsType is used only when all the others are empty or zero.
        /// </summary>
        private List<string> OSClomuns
        {
            get
            {
                return new List<string>() { "HostCustomOsType", "ModelCustomOsType", "GroupCustomOsType",
                                            "HostScenarioCustomOsType", "ModelScenarioCustomOsType", "GeneralScenarioCustomOsType", "GroupOsType" };
            }
        }

        /// <summary>
        /// Highest key version ValidateVersion accepts: "25.5" passes, while "25.6" or "26.0" is
        /// rejected.
        /// </summary>
        private Version MaxVersion = new Version("25.5");

        /// <summary>
        ///     <para>Licenseのコンストラクタ</para>
        ///     <para>指定したパラメータを使用して、Licenseクラスの新しいインスタンスを生成します。</para>
        /// </summary>
        /// <param name="session">トランザクション</param>
        internal License(Transaction session)
        {
            // Session is stored first and the adapter comes from the same session object; a null
            // session fails at the GetAdapter call.
            this.Session = session;
            this.TableAdapter = session.GetAdapter<TBL_LicenseTableAdapter>();
        }

        static License()
        {
            // Runs once, before the first use of the type. ReadMediaVersion catches exceptions
            // from the query, so a database failure here leaves the default media version instead
            // of failing type initialization.
            ReadMediaVersion();
        }

        /// <summary>
        /// データベースから媒体版数を読み出します。
        /// </summary>
        private static void ReadMediaVersion()
        {
            // The static constructor has no instance session, so this read opens its own
            // transaction from Cmdb.Default.
            try
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    using (SqlCommand cmd = new SqlCommand(MediaVersionQuery, session.DbConnection))
                    {
                        cmd.Transaction = session.DbTransaction;
                        // Every query in this class uses the large-transaction timeout from
                        // settings.
                        cmd.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                        using (SqlDataReader reader = Utility.ExecuteReader(cmd))
                        {
                            // Each row overwrites the field, so the last row read is kept.
                            while (reader.Read())
                            {
                                int taltanorIndex = reader.GetOrdinal("TALTANOR");
                                int vpccIndex = reader.GetOrdinal("VPCC");
                                // GetString throws on a NULL column; the catch below then installs
                                // the default media version.
                                mediaVersion = new MediaVersion(reader.GetString(taltanorIndex), reader.GetString(vpccIndex));
                            }
                        }
                    }
                }

                // No row was returned, so the field is still null; a default MediaVersion keeps
                // later GetMediaVersion and TALTANOR calls from hitting null.
                if (mediaVersion == null)
                {
                    //媒体が古いなど、値がなかった場合はダミーの媒体で埋める
                    mediaVersion = new MediaVersion();
                }
            }
            catch (Exception exception)
            {
                // Any failure is logged and replaced by the same default as the empty case.
                LogWriter.Exception(Utility.GetCallerMethodName(),
                                    Utility.GetMethodName(),
                                    exception);
                //失敗した場合もダミーの媒体で埋める
                mediaVersion = new MediaVersion();
            }
        }

        #region public メソッド

        /// <summary>
        ///     <para>ライセンス キーの登録を行います。</para>
        /// </summary>
        /// <param name="addKey">登録するライセンス キー文字列</param>
        public void Add(string addKey)
        {
            // Only SqlException is wrapped into DataAccessException; LicenseException from the
            // checks below reaches the caller unchanged.
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), addKey, "addKey");

                // Read matches the exact key string through the adapter, so registering the same
                // key twice is rejected before it is parsed.
                if (this.Read(addKey) != null)
                {
                    throw new LicenseException(Utility.GetMethodName(),
                                               Resource.IDM_LICENSE_EXISTS,
                                               addKey);
                }

                // Parse throws LicenseException for a malformed key, so nothing is written for it.
                Model.License addModel = Parse(addKey);
                Model.License mainLicense = new Model.License();

                // Counts stored licenses up to and including the first main license, then stops.
                // The count is therefore zero only when nothing is stored: with stored [add-on,
                // main, add-on] it ends at 2 with mainLicense set to the second entry. If licenses
                // exist but none is main, mainLicense stays a new empty model.
                int licenseCount = 0;
                foreach (Model.License tempModel in GetLicenses())
                {
                    licenseCount++;
                    if ((tempModel.Option & OptionLicenses.MainLicense) != 0)
                    {
                        mainLicense = tempModel;
                        break;
                    }
                }

                //check if license in main license.
                bool isMainLicense = !((addModel.Option & OptionLicenses.MainLicense) == 0);

                // With nothing stored, the first key must be a main license; an add-on key is
                // rejected here.
                if (licenseCount == 0)
                {
                    if (isMainLicense == false)
                    {
                        throw new LicenseException(Utility.GetMethodName(),
                                                   Resource.IDM_NOT_EDTION,
                                                   addKey);
                    }
                    // 版数エラーチェック：本体ライセンスの場合
                    string validVersion = MediaVersion.GetMediaVersion(addModel.Edition).ToString(2);
                    // The key's version must be at least the version GetMediaVersion returns for
                    // the key's edition: a 7.0 key against media 7.1 fails, while 7.1 or 7.2
                    // passes.
                    if (!CompareVersion(addModel.Version, validVersion))
                    {
                        throw new LicenseException(Utility.GetMethodName(),
                                                   Resource.IDM_INVALID_LICENSE_VERSION_MORE,
                                                   validVersion,
                                                   addKey);
                    }

                    // The row is created before the registration day is recorded;
                    // AddRegistrationDay does nothing for keys without a time limit.
                    this.TableAdapter.Create(addModel);
                    this.AddRegistrationDay(addModel);
                }
                else
                {
                    // Once licenses exist, a new main key replaces the current main license and an
                    // add-on key is attached to it.
                    if (isMainLicense)
                    {
                        ExchangeEdition(addModel, mainLicense);
                    }
                    else
                    {
                        AddLicense(addModel, mainLicense);
                    }
                }
            }
            catch (SqlException exception)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                                              Resource.IDM_SQLEXCEPTION_THROW,
                                              exception,
                                              exception.Number,
                                              exception.Message);
            }
        }

        /// <summary>
        ///     <para>ライセンス キーの登録を行います。</para>
        /// </summary>
        /// <param name="licenseKeys">登録するライセンス キー文字列リスト</param>
        public void Add(string[] licenseKeys)
        {
            // A null array throws; an empty one returns without touching the database.
            Utility.ThrowNullException(Utility.GetMethodName(), licenseKeys, "licenseKeys");

            if (licenseKeys.Length == 0)
            {
                return;
            }

            // Every key is parsed and sorted before anything is written, so a malformed or
            // duplicated key anywhere in the array aborts before the first insert.
            List<string> mainLicenseKeys = new List<string>();
            List<string> subLicenseKeys = new List<string>();
            foreach (string key in licenseKeys)
            {
                // Duplicates are detected within the array itself; keys already stored are caught
                // later by Add(string).
                if (mainLicenseKeys.Contains(key) ||
                    subLicenseKeys.Contains(key))
                {
                    throw new LicenseException(Utility.GetMethodName(),
                                               Resource.IDM_LICENSE_EXISTS,
                                               key);
                }

                Model.License licenseModel = Parse(key);
                if ((licenseModel.Option & OptionLicenses.MainLicense) == OptionLicenses.MainLicense)
                {
                    mainLicenseKeys.Add(key);
                }
                else
                {
                    subLicenseKeys.Add(key);
                }
            }

            // 本体ライセンスから追加する
            foreach (string key in mainLicenseKeys)
            {
                // Add(string) rejects an add-on while nothing is stored, so all main keys are
                // added before any add-on key.
                this.Add(key);
            }

            // 追加ライセンスを追加する
            foreach (string key in subLicenseKeys)
            {
                this.Add(key);
            }
        }

        /// <summary>
        ///     <para>ライセンスの置き換えを行います。</para>
        ///     <para>（本体ライセンスの場合のみ）</para>
        /// </summary>
        /// <param name="addModel">登録するライセンス</param>
        /// <param name="mainLicense">置き換えるライセンスモデル</param>
        private void ExchangeEdition(Model.License addModel, Model.License mainLicense)
        {
            // The total is computed from the licenses stored before the swap, so
            // RunningMachineCount reflects current usage.
            Model.License total = GetTotalLicense();
            // 版数エラーチェック
            string validVersion = MediaVersion.GetMediaVersion(addModel.Edition).ToString(2);
            // Same version rule as a first registration: the new main key must be at least the
            // media version for its edition.
            if (!CompareVersion(addModel.Version, validVersion))
            {
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE_VERSION_MORE,
                                           validVersion,
                                           addModel.Key);
            }

            // Note: 最大台数は決められた製品のみ有効なのでそれ以外は考慮しない
            if (total.RunningMachineCount > addModel.MaxServer)
            {
                // Reached when current usage exceeds what the new key allows, for example 12
                // running machines against a key whose MaxServer is 10.
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_LICENSE_UPPER_BOUND,
                                           addModel.MaxServer,
                                           addModel.Key);
            }

            // 猶予時間エラーチェック
            if (addModel.Limit != DateTime.MaxValue)
            {
                // A Limit other than DateTime.MaxValue marks a time-limited key. Its deadline is
                // recomputed from the stored registration day, or from now if none is stored, and
                // a deadline already passed blocks the exchange.
                DateTime limit = this.GetLimit(addModel.Key, addModel.innerLimit);
                if (DateTime.Now > limit)
                {
                    throw new LicenseException(Utility.GetMethodName(),
                                               Resource.IDM_INVALID_EXPIRATION_DATE,
                                               limit.ToString(),
                                               addModel.Key);
                }
            }

            // エディションエラーチェック : エディションが違いエラー
            foreach (Model.License model in this.GetLicenses())
            {
                // Every stored add-on must share at least one edition bit with the new main key.
                // The one exception is a main key with the VPC edition bit, which may keep add-ons
                // flagged AvailableOnlySC3.
                if ((model.Option & OptionLicenses.MainLicense) == 0 &&
                    (model.Edition & addModel.Edition) == EditionLicense.None)
                {
                    //UCはSC3（スタンドアロン）の追加ライセンスなどを追加できる
                    if ((addModel.Edition & EditionLicense.VPC) == EditionLicense.None || (model.Option & OptionLicenses.AvailableOnlySC3) == OptionLicenses.None)
                    {
                        throw new LicenseException(Utility.GetMethodName(),
                                                   Resource.IDM_DIFF_EDITION_LICENSES,
                                                   model.EditionName,
                                                   addModel.Key);
                    }
                }
            }

            // データベースの操作
            TableAdapter.Delete(mainLicense);
            // The old main row is deleted before the new one is created; the registration day is
            // recorded only for time-limited keys.
            TableAdapter.Create(addModel);
            AddRegistrationDay(addModel);
        }

        /// <summary>
        ///     <para>ライセンスの追加を行います。</para>
        ///     <para>（本体ライセンス以外の場合）</para>
        /// </summary>
        /// <param name="addModel">追加するライセンス</param>
        /// <param name="mainLicense">追加先となるライセンスモデル</param>
        private void AddLicense(Model.License addModel, Model.License mainLicense)
        {
            // 版数エラーチェック
            string validVersion = MediaVersion.GetMediaVersion(addModel.Edition).ToString(2);
            // The add-on must meet the media version for its own edition; the error message
            // reports the main license's version.
            if (!CompareVersion(addModel.Version, validVersion))
            {
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE_VERSION_MORE,
                                           mainLicense.Version,
                                           addModel.Key);
            }
            // エディションエラーチェック
            // エディションが違う場合エラー
            if ((mainLicense.Edition & addModel.Edition) != mainLicense.Edition)
            {
                // The add-on's edition must contain every bit of the main edition. With main 0x02,
                // an add-on with 0x06 passes (0x02 & 0x06 = 0x02), while one with 0x04 fails (0x04
                // & 0x02 = 0).
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_DIFF_EDITION_LICENSES,
                                           mainLicense.EditionName,
                                           addModel.Key);
            }
            // トライアルライセンスをすでに持っている場合
            // 猶予時間エラー
            if (addModel.Limit != DateTime.MaxValue)
            {
                // Add-on keys must not carry a time limit, so no registration day is ever recorded
                // for them.
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE,
                                           addModel.Key);
            }

            // ライセンスを追加する
            TableAdapter.Create(addModel);
        }

        /// <summary>
        ///     <para>ライセンス キーの削除を行います。</para>
        /// </summary>
        /// <param name="deleteKey">削除するライセンス キー文字列</param>
        public void Delete(string deleteKey)
        {
            try
            {
                // The key is parsed before the lookup, so a malformed key is reported as invalid
                // rather than as missing.
                Utility.ThrowNullException(Utility.GetMethodName(), deleteKey, "deleteKey");
                Model.License model = this.Parse(deleteKey);

                // Stored keys are matched by exact string while all stored licenses are counted;
                // the count then decides whether a main license may go.
                bool check = false;
                int count = 0;
                foreach (Model.License tmpModel in this.GetLicenses())
                {
                    if (tmpModel.Key == deleteKey)
                    {
                        check = true;
                    }
                    count++;
                }

                if (check == false)
                {
                    throw new LicenseException(Utility.GetMethodName(),
                                               Resource.IDM_MODIFY_MODEL_NOT_EXIST,
                                               model.GetType().FullName,
                                               deleteKey);
                }

                bool mainLicense = !((model.Option & OptionLicenses.MainLicense) == 0);

                // A main license can only be deleted when it is the sole stored license; with a
                // main license and two add-ons the count is 3 and the delete is refused.
                if (mainLicense == true && count > 1)
                {
                    throw new LicenseException(Utility.GetMethodName(),
                                               Resource.IDM_NOT_EDTION_DEL,
                                               deleteKey);
                }

                // The parsed model is passed to the adapter, not the stored row.
                this.TableAdapter.Delete(model);
            }
            catch (SqlException exception)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                                              Resource.IDM_SQLEXCEPTION_THROW,
                                              exception,
                                              exception.Number,
                                              exception.Message);
            }
        }

        /// <summary>
        ///     <para>合計ライセンスの取得を行います。</para>
        /// </summary>
        /// <returns>合計ライセンス</returns>
        public Model.License GetTotalLicense()
        {
            try
            {
                // 合計ライセンス取得
                Model.License total = new Model.License();
                // The total starts from the media TALTANOR version as two components, before any
                // license is added.
                total.Version = MediaVersion.TALTANOR.ToString(2);
                // GetValidLicenses has already filtered on the main edition's media version;
                // IsValid below comes from each key's own edition, so a license can pass one check
                // and still be logged and skipped here.
                List<Model.License> possessedLicense = this.GetValidLicenses();
                foreach (Model.License possessed in possessedLicense)
                {
                    if (possessed.IsValid == false)
                    {
                        LogWriter.Information(Utility.GetMethodName(),
                                              String.Format("Invalid License : Key=[{0}], Version=[{1}]",
                                                            possessed.Key, possessed.Version));
                        continue;
                    }
                    // Each valid license, main or add-on, is accumulated through the model's +
                    // operator whatever its position in the list.
                    total += possessed;
                    // The main license's key, edition and limit replace the summed values, so the
                    // total carries the main license's identity with a null key.
                    if ((possessed.Option & OptionLicenses.MainLicense) != 0)
                    {
                        //本体なら合計情報を書き換える
                        total.Key = null;
                        total.Edition = possessed.Edition;
                        total.Limit = possessed.Limit;

                        //Enterprise エディションならネットワーク機器ライセンスを10台追加しておく
                        if (possessed.Edition == EditionLicense.Enterprise)
                        {
                            // Enterprise main licenses add the built-in network-device allowance
                            // on top of whatever the keys grant.
                            AddDefaultNetworkApplianceLicense(total);
                        }
                    }
                }

                // サーバ数取得
                Dictionary<Guid, int> machines = GetLogicalServerOSDB(GetRunningOsQuery(total.VMSMode));

                // Machines come from the running-OS view; in VMS mode, VMs listed in
                // VIEW_RunningVMWithoutLicense are excluded. If no machine is found,
                // RunningMachineCount keeps whatever the summing left.
                if (machines.Count > 0)
                {
                    total.RunningMachineCount = machines.Count;
                    total.CountOSLicense(machines);
                }

                //VMSモードを利用している場合にはソケットライセンスの台数も加える
                if (total.VMSMode)
                {
                    // Each VM server adds its sockets to the Vms hardware usage and also counts as
                    // one more running machine.
                    CountVmsLicense(total);
                }

                // インスタントリストア配付機数取得
                CountDiffCloneLicense(total);

                //Appliance（構成情報収集支援ツール）の利用が違反しているか否か
                CountNetworkApplianceLicense(total);

                // Each count step above changes the total in place, so the returned model holds
                // both granted and used amounts.
                return total;
            }
            catch (SqlException exception)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                                            Resource.IDM_SQLEXCEPTION_THROW,
                                            exception,
                                            exception.Number,
                                            exception.Message);
            }
        }

        /// <summary>
        ///     <para>有効なライセンスを取得を行います。</para>
        /// </summary>
        /// <returns>有効なライセンス</returns>
        private List<Model.License> GetValidLicenses()
        {
            // Returned empty when there is no main license or when any exception occurs, which
            // leaves GetTotalLicense with nothing to sum.
            List<Model.License> validLicenses = new List<Model.License>();

            try
            {
                //本体ライセンスの版数から媒体版数を取得し、整合性を確認する
                EditionLicense editionLicense = new EditionLicense();
                // Copied once so both loops see the same snapshot and the database is read only
                // once.
                List<Model.License> licenses = new List<Model.License>(this.GetLicenses());
                foreach (Model.License license in licenses)
                {
                    if ((license.Option & OptionLicenses.MainLicense) > 0)
                    {
                        editionLicense = license.Edition;
                        break;
                    }
                }
                // editionLicense keeps its default zero value when no main license was found.
                if (editionLicense == EditionLicense.None)
                {
                    return validLicenses;
                }

                // Every license, add-ons included, is held to the media version for the main
                // license's edition.
                string validVersion = MediaVersion.GetMediaVersion(editionLicense).ToString(2);
                foreach (Model.License license in licenses)
                {
                    if (CompareVersion(license.Version, validVersion))
                    {
                        validLicenses.Add(license);
                    }
                }

                return validLicenses;
            }
            catch
            {
                return validLicenses;
            }
        }

        private bool CompareVersion(string version1, string version2)
        {
            // True when version1 is at least version2: "7.1" against "7.0" gives true, while "7.0"
            // against "7.1" gives false. Both strings need at least two numeric components, or the
            // Version constructor throws.
            return new Version(version1).CompareTo(new Version(version2)) >= 0;
        }

        private string GetRunningOsQuery(bool vmsMode)
        {
            if (!vmsMode)
            {
                return RunningOsQuery;
            }

            // In VMS mode, VMs that run without their own license are left out, so they are not
            // counted as machines needing an OS license.
            return string.Format("{0} WHERE MachineId NOT IN (SELECT Identifier FROM VIEW_RunningVMWithoutLicense)", RunningOsQuery);
        }

        private void AddDefaultNetworkApplianceLicense(Model.License total)
        {
            // The built-in allowance is a NetworkDevice entry with nothing used yet. It is merged
            // into an existing entry through LicenseHW's + operator, or added as a new entry when
            // the keys grant none.
            LicenseHW licenseHw = new LicenseHW();
            licenseHw.HWType = HardwareLicense.NetworkDevice;
            licenseHw.Managed = NetworkApplianceTargetsInEnterprise;
            licenseHw.Used = 0;
            licenseHw.CalcHWFlag = HardwareLicense.NetworkDevice;
            if (total.HWInfo.ContainsKey(licenseHw.HWType))
            {
                total.HWInfo[licenseHw.HWType] = total.HWInfo[licenseHw.HWType] + licenseHw;
            }
            else
            {
                total.HWInfo.Add(licenseHw.HWType, licenseHw);
            }
        }

        private void CountVmsLicense(Model.License license)
        {
            using (SqlCommand cmd = new SqlCommand(RunningVmsCpuQuery, Session.DbConnection))
            {
                cmd.Transaction = Session.DbTransaction;
                cmd.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                using (SqlDataReader reader = Utility.ExecuteReader(cmd))
                {
                    int cpuIndex;
                    int cpuSockets;

                    while (reader.Read())
                    {
                        try
                        {
                            cpuIndex = reader.GetOrdinal("CpuSockets");
                            if (reader.IsDBNull(cpuIndex))
                            {
                                // Rows with NULL CpuSockets are skipped without adding a charge or
                                // a machine.
                                continue;
                            }

                            cpuSockets = reader.GetInt32(cpuIndex);

                            // A count of 0 or less is charged as one socket, for example a server
                            // reporting 0 sockets still uses 1.
                            if (cpuSockets < MinSocketCost)
                            {
                                cpuSockets = MinSocketCost;
                            }
                            license.UseHardwareLicense(HardwareLicense.Vms, cpuSockets);
                            license.RunningMachineCount++;
                        }
                        catch (Exception)
                        {
                            // An exception on one row skips only that row, so the rest of the
                            // servers are still counted.
                            continue;
                        }
                    }
                }
            }
        }

        private void CountDiffCloneLicense(Model.License license)
        {
            using (SqlCommand cmd = new SqlCommand(DiffCloneMachineQuery, Session.DbConnection))
            {
                cmd.Transaction = Session.DbTransaction;
                cmd.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                using (SqlDataReader reader = Utility.ExecuteReader(cmd))
                {
                    // Only the first row is used; the (int) cast matches the int that COUNT(*)
                    // returns.
                    while (reader.Read())
                    {
                        license.UseHardwareLicense(HardwareLicense.DiffClone,
                                                   (int)reader["DiffClones"]);
                        break;
                    }
                }
            }
        }

        private void CountNetworkApplianceLicense(Model.License license)
        {
            using (SqlCommand cmd = new SqlCommand(NetworkApplianceQuery, Session.DbConnection))
            {
                cmd.Transaction = Session.DbTransaction;
                cmd.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                using (SqlDataReader reader = Utility.ExecuteReader(cmd))
                {
                    // Only the first row is read, and the device count is charged as NetworkDevice
                    // usage.
                    while (reader.Read())
                    {
                        license.UseHardwareLicense(HardwareLicense.NetworkDevice,
                                                   (int)reader["NetworkAppliances"]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///     <para>消費ライセンスの取得を行います。</para>
        /// </summary>
        /// <returns>消費ライセンス</returns>
        public Model.License[] GetLicenses()
        {
            try
            {
                // Enumerate is an iterator, so SQL errors only surface while it is walked; copying
                // it here keeps them inside the try and turns them into DataAccessException.
                List<Model.License> tmpModel = new List<Model.License>();
                foreach (Model.License model in this.Enumerate())
                {
                    tmpModel.Add(model);
                }

                return tmpModel.ToArray();
            }
            catch (SqlException exception)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                                              Resource.IDM_SQLEXCEPTION_THROW,
                                              exception,
                                              exception.Number,
                                              exception.Message);
            }
        }

        /// <summary>
        ///     <para>消費ライセンスの取得を行います。</para>
        /// </summary>
        /// <returns>消費ライセンス</returns>
        private IEnumerable<Model.License> Enumerate()
        {
            Model.License data = null;
            // Because Enumerate is an iterator, this check runs when enumeration starts, not when
            // Enumerate is called.
            Session.CheckValidity();
            foreach (Model.License dbrow in this.TableAdapter.Enumerate())
            {
                data = dbrow;

                // 拡張情報をセットする
                data = this.Parse(data.Key);

                // Each stored row is replaced by Parse(key), so edition, options and limits come
                // from the key. A stored key that no longer parses throws LicenseException part
                // way through the enumeration.
                yield return data;
            }
        }

        /// <summary>
        /// Maps MachineId to the OS type GetProfileOS selects for that row.
        /// </summary>
        private Dictionary<Guid, int> GetLogicalServerOSDB(string query)
        {
            Dictionary<Guid, int> tempRTS = new Dictionary<Guid, int>();

            using (SqlCommand cmd = new SqlCommand(query, this.Session.DbConnection))
            {
                cmd.Transaction = this.Session.DbTransaction;
                cmd.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                using (SqlDataReader reader = Utility.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        try
                        {
                            int typeIndex = reader.GetOrdinal("MachineId");
                            if (reader.IsDBNull(typeIndex))
                            {
                                continue;
                            }

                            // Rows with a NULL MachineId are skipped. A repeated MachineId makes
                            // Add throw, and the catch skips that row, so the first row for a
                            // machine is the one kept.
                            tempRTS.Add(reader.GetGuid(typeIndex),
                                        GetProfileOS(reader));
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
                return tempRTS;
            }
        }

        private int GetProfileOS(SqlDataReader reader)
        {
            int osIndex;

            // Checks the columns in OSClomuns order and returns the first non-null, non-zero
            // value, or 0 when every column is empty or zero.
            foreach (string colum in OSClomuns)
            {
                osIndex = reader.GetOrdinal(colum);
                if (!reader.IsDBNull(osIndex) && reader.GetInt32(osIndex) != 0x00)
                {
                    return reader.GetInt32(osIndex);
                }
            }
            return 0;
        }

        /// <summary>
        ///     <para>ライセンス キーの解析を行います。</para>
        /// </summary>
        /// <param name="Key">解析元のライセンス キー文字列</param>
        /// <returns>ライセンス</returns>
        public Model.License Parse(string Key)
        {
            // 解析処理
            try
            {
                // Key layout as read below: byte 0 is the edition; byte 1 the version; bytes 2–3
                // MaxServer, high byte first; byte 4 the low option byte; bytes 5–6 the OS managed
                // count; 7 and 8 the hardware type and calc flag; 9 and 10 the OS type and calc
                // flag; 11 the grace-day code; 13 the high option byte; 14–15 the hardware managed
                // count; 16 a version adjustment. A shorter array throws, and the catch at the end
                // reports it as an invalid key.
                Model.License license = new Model.License(Key);

                byte[] keyData = LicenseKeyDecoder.Decode(Key);

                // エディション
                license.Edition = (EditionLicense)(int)keyData[0];

                // バージョン
                byte bcdVersion = keyData[1];
                // The upper nibble of byte 16 is added to the version byte, for example 70 plus
                // 0x20 / 0x10 gives 72. The sum is a byte, so it wraps past 255.
                if (keyData[16] > 0)
                {
                    // TALTANOR18.5以前
                    //現状のバイナリキーはnull終端が0ではなくて0xe0=224のため0x10=16で割ると14になる問題対策
                    bcdVersion += (byte)(keyData[16] / 0x10);
                }
                // The version byte is split into decimal digits: 72 gives "7.2" and 185 gives
                // "18.5". A byte of 5 gives "0.5".
                license.Version = String.Format("{0}.{1}", bcdVersion / 10, bcdVersion % 10);

                // 最大管理台数
                license.MaxServer = (keyData[2] << 8) | keyData[3];

                // 製品体系
                license.Option = (OptionLicenses)(int)keyData[4];

                // OS
                LicenseOS licenseOS = new LicenseOS();
                // The OS managed count is big-endian, so bytes 0x01 and 0x2C give 300.
                licenseOS.OSType = (OperatingSystemType)(int)keyData[9];
                licenseOS.Managed = (UInt16)((keyData[5] << 8) | keyData[6]);
                licenseOS.Used = 0;
                licenseOS.CalcOSFlag = (OperatingSystemType)(int)keyData[10];
                // ライセンスキーの内容からフラグチェック
                this.ValidateFlags((int)licenseOS.OSType, typeof(OperatingSystemType), ByteBits, Key);
                // Each byte may only contain bits that are single-bit members of
                // OperatingSystemType; any other bit makes the key invalid.
                this.ValidateFlags((int)licenseOS.CalcOSFlag, typeof(OperatingSystemType), ByteBits, Key);

                // An OS entry is added only when the key names an OS type.
                if (licenseOS.OSType != OperatingSystemType.None)
                {
                    license.OSInfo.Add(licenseOS.OSType,
                                       licenseOS);
                }

                // ライセンス体系
                license.innerLimit = keyData[11];

                // ハードウェア
                if (keyData[7] != keyData[8])
                {
                    // The hardware type and its calc flag must be the same byte value; a mismatch
                    // makes the key invalid.
                    throw new LicenseException(Utility.GetMethodName(),
                                               Resource.IDM_INVALID_LICENSE,
                                               Key);
                }
                // ハードウェアビット値の正当性チェック
                this.ValidateEnumBits(typeof(HardwareLicense), keyData[7], Key);
                // Unlike ValidateFlags, this requires the byte to equal one defined member
                // exactly, so a combination of two hardware bits is rejected unless it is itself
                // defined.
                this.ValidateEnumBits(typeof(HardwareLicense), keyData[8], Key);

                LicenseHW licenseHW = new LicenseHW();
                licenseHW.HWType = (HardwareLicense)(int)keyData[7];
                // Same big-endian pattern as the OS count, using bytes 14–15.
                licenseHW.Managed = (UInt16)((keyData[14] << 8) | keyData[15]);
                licenseHW.Used = 0;
                licenseHW.CalcHWFlag = (HardwareLicense)(int)keyData[8];

                // A hardware entry is added only when the key names a hardware type.
                if (licenseHW.HWType != HardwareLicense.None)
                {
                    license.HWInfo.Add(licenseHW.HWType,
                                       licenseHW);
                }

                // Byte 13 becomes the high byte of Option. The low byte from byte 4 is at most
                // 255, so this addition works like OR: 0x05 with byte 13 = 0x01 gives 0x0105.
                license.Option += (UInt16)(keyData[13] << 8);

                // NotCore is added only for main licenses whose edition lacks the CALTETIXPro bit.
                license.Option |= this.IsNotCoreOption(license)
                    ? OptionLicenses.NotCore : OptionLicenses.None;

                // 猶予開始日時
                if (license.innerLimit != 0)
                {
                    // A grace-day code of 0 leaves Limit at the model's default; any other code
                    // gets a deadline from the registration day.
                    license.Limit = GetLimit(Key, license.innerLimit);
                }

                // OptionLicenses.Hostがセットされていた場合
                // Unknownに変換して返す。
                if ((license.Option & OptionLicenses.Host) == OptionLicenses.Host)
                {
                    // XOR clears the Host bit, which the condition above guarantees is set.
                    license.Option ^= OptionLicenses.Host;
                }

                Version validVersion = MediaVersion.GetMediaVersion(license.Edition);
                // IsValid compares the key version with the media version for the key's own
                // edition, not the main license's edition.
                license.IsValid = CompareVersion(license.Version, validVersion.ToString(2));

                //各値のチェックを行う
                this.ValidateLicenseModel(license);

                // ValidateLicenseModel runs after the high option byte is added and Host is
                // cleared, so it checks the final Option value.
                return license;
            }
            catch
            {
                // Any failure during parsing, including a LicenseException thrown above or an
                // index or format error, surfaces as the same invalid-license LicenseException
                // carrying the key.
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE,
                                           Key);
            }
        }

        /// <summary>
        /// VMにライセンス課金を適用する(TALTANOR 16.5)
        /// </summary>
        /// <param name="vm">課金対象の仮想マシン</param>
        /// <param name="osType">課金対象の OS 種別</param>
        public void ConfirmVM(Model.Machine vm, OperatingSystemType osType)
        {
            try
            {
                // Charges are applied to a freshly computed total, so earlier usage is taken into
                // account.
                Model.License license = GetTotalLicense();

                // Diff-clone VMs use a DiffClone hardware license in addition to any OS charge
                // below.
                if ((vm.MachineSubType & MachineSubType.DiffCloneMachine) > 0)
                {
                    license.Confirm(HardwareLicense.DiffClone);
                }

                //VMSMode is false? that is socket cost license do not used.
                if (!license.VMSMode)
                {
                    // Without socket-based VMS licensing, the OS charge applies directly and the
                    // VM server is never examined.
                    license.Confirm(osType);
                    return;
                }

                //get vms server.
                Machine machineDao = Session.GetDao<Machine>();
                // In VMS mode the VM's server must be known and running normally, or the VM is
                // refused with a LicenseException.
                Model.Machine vms = machineDao.GetVMServer(vm);
                if (vms == null)
                {
                    throw new LicenseException(Utility.GetMethodName(),
                        Resource.IDM_ERROR_LICENSE_VMS_UNKNOWN,
                        vm.Name);
                }

                if (vms.RunningStatus != RunningStatus.Normal)
                {
                    throw new LicenseException(Utility.GetMethodName(),
                        Resource.IDM_ERROR_LICENSE_VMS_NOTRUNNING,
                            vms.Name, vm.Name);
                }

                //get parent server group.
                ServerGroup sgDao = Session.GetDao<ServerGroup>();
                // When the parent of the server group running the VM server has VMS licensing
                // disabled, the OS charge is skipped. The DiffClone charge above has already been
                // applied by then.
                Model.ServerGroup runningsg = sgDao.GetRunning(vms);
                if (runningsg != null)
                {
                    Model.ServerGroup parentsg = sgDao.GetParent(runningsg);
                    if (parentsg != null && parentsg.VmsLicenseMode == VmsLicenseMode.Disable)
                    {
                        //ライセンス非課金は何もしない(vm=生成、起動は課金対象)
                        return;
                    }
                }

                //課金対象にする。
                license.Confirm(osType);

            }
            catch (SqlException exception)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                                              Resource.IDM_SQLEXCEPTION_THROW,
                                              exception,
                                              exception.Number,
                                              exception.Message);
            }

        }

        /// <summary>
        ///     <para>ライセンスが準拠しているか否かの整合性を検証します。</para>
        /// </summary>
        /// <param name="enumType">列挙子型</param>
        /// <param name="parseValue">パースする値</param>
        /// <param name="key">解析元のライセンス キー文字列</param>
        /// <exception cref="LicenseException">整合性違反</exception>
        private void ValidateEnumBits(Type enumType, int parseValue, string key)
        {
            // Enum.IsDefined with an int succeeds only for a value equal to one declared member.
            // If members 1 and 2 exist but 3 does not, the value 3 fails.
            if (Enum.IsDefined(enumType, parseValue) == false)
            {
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE,
                                           key);
            }
        }

        /// <summary>
        ///     <para>パースした各値が準拠しているか否かの整合性を検証します。</para>
        /// </summary>
        /// <param name="license">ライセンス解析結果</param>
        /// <exception cref="LicenseException">整合性違反</exception>
        private void ValidateLicenseModel(Model.License license)
        {
            //エディションビットチェック
            this.ValidateFlags((int)license.Edition, typeof(EditionLicense), ByteBits, license.Key);

            //オプションビットチェック(3bitしか使用していないが、範囲としては、WinServLicenses.VPIMまでビットを見る)
            this.ValidateFlags((int)license.Option, typeof(OptionLicenses), ByteBits * 2, license.Key);

            //OSビットチェック
            this.ValidateFlags((int)license.OSType, typeof(OperatingSystemType), ByteBits, license.Key);
            // The calc flag of the OS entry, if one exists for the license's OS type, gets the
            // same 8-bit check.
            if (license.OSInfo.ContainsKey(license.OSType))
            {
                this.ValidateFlags((int)license.OSInfo[license.OSType].CalcOSFlag,
                                   typeof(OperatingSystemType), ByteBits, license.Key);
            }

            //HWタイプビットチェック
            this.ValidateFlags((int)license.HWType, typeof(HardwareLicense), ByteBits, license.Key);
            // The hardware entry's calc flag is checked the same way when present.
            if (license.HWInfo.ContainsKey(license.HWType))
            {
                this.ValidateFlags((int)license.HWInfo[license.HWType].CalcHWFlag,
                                   typeof(HardwareLicense), ByteBits, license.Key);
            }

            //版数チェック
            this.ValidateVersion(license.Version, license.Key);

            //猶予日数
            this.ValidateLimit(license.innerLimit, license.Key);

            //最大サーバ数
            this.ValidateMaxServer(license.MaxServer, license.Key);

            //エディションが不明な場合は ByteBits+4ビット目(Host)のみしか立たないのでそれ以外は正しいライセンスでない
            if ((license.Option & OptionLicenses.MainLicense) != 0)
            {
                // Main licenses must carry exactly one defined edition value; add-on keys may
                // combine edition bits.
                this.ValidateEnumBits(typeof(EditionLicense), (int)license.Edition, license.Key);
            }
        }

        /// <summary>
        ///     <para>ライセンスが準拠しているか否かの整合性を検証します。</para>
        ///     <para>（管理機数）</para>
        /// </summary>
        /// <param name="managedNum">管理機数</param>
        /// <param name="key">解析元のライセンス キー文字列</param>
        /// <exception cref="LicenseException">整合性違反</exception>
        private void ValidateManagedNum(int managedNum, string key)
        {
            // The managed count must lie between 0 and 65535.
            if (managedNum < 0 || managedNum > MaxManagedNumber)
            {
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE,
                                           key);
            }
        }

        /// <summary>
        ///     <para>ライセンスが準拠しているか否かの整合性を検証します。</para>
        ///     <para>（最大サーバ数）</para>
        /// </summary>
        /// <param name="maxServer">最大サーバ数</param>
        /// <param name="key">解析元のライセンス キー文字列</param>
        /// <exception cref="LicenseException">整合性違反</exception>
        private void ValidateMaxServer(int maxServer, string key)
        {
            // The maximum server count must lie between 0 and 65535.
            if (maxServer < 0 || maxServer > MaxServerNumber)
            {
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE,
                                           key);
            }
        }

        /// <summary>
        ///     <para>ライセンスが準拠しているか否かの整合性を検証します。</para>
        ///     <para>（猶予日数）</para>
        /// </summary>
        /// <param name="innerLimit">猶予日数</param>
        /// <param name="key">解析元のライセンス キー文字列</param>
        /// <exception cref="LicenseException">整合性違反</exception>
        private void ValidateLimit(byte innerLimit, string key)
        {
            // 1年は値が251なのでスルー
            if (innerLimit == OneYearLimitDay)
            {
                // 251 is the one-year code, so it passes even though it is above MaxLimitDay.
                return;
            }

            // Codes 252 to 255 are rejected here.
            if (innerLimit < 0 || innerLimit > MaxLimitDay)
            {
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE,
                                           key);
            }
        }

        /// <summary>
        ///     <para>ライセンスが準拠しているか否かの整合性を検証します。</para>
        ///     <para>（版数）</para>
        /// </summary>
        /// <param name="version">ライセンス バージョン</param>
        /// <param name="key">解析元のライセンス キー文字列</param>
        /// <exception cref="LicenseException">整合性違反</exception>
        private void ValidateVersion(string version, string key)
        {
            try
            {
                // A version string that fails to parse is caught below and reported as an invalid
                // key.
                Version tempVersion = new Version(version);

                // 上限チェック
                if (tempVersion.CompareTo(MaxVersion) > 0)
                {
                    // This LicenseException is also caught below and replaced by an identical one.
                    throw new LicenseException(Utility.GetMethodName(),
                                               Resource.IDM_INVALID_LICENSE,
                                               key);
                }
            }
            catch
            {
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE,
                                           key);
            }
        }

        /// <summary>
        /// フラグの不整合チェック
        /// <para>列挙体にフラグとして登録されているビットをOFFした時に0になるかをチェックする</para>
        /// </summary>
        /// <param name="flags">フラグの値</param>
        /// <param name="type">列挙体の型</param>
        /// <param name="bits">ビット長</param>
        /// <param name="key">ライセンスキー</param>
        private void ValidateFlags(long flags, Type type, int bits, string key)
        {
            // 列挙子ビット値の正当性をチェック。
            for (int test = 0; test < bits; test++)
            {
                // test ビット目がフラグ
                if ((Enum.IsDefined(type, 1 << test) == true) &&
                    (flags & (1 << test)) == (1 << test))
                {
                    // Each bit within the first `bits` bits that is both set and equal to a
                    // defined single-bit member is cleared. With members 1 and 4, flags 0x05
                    // becomes 0 and passes, while flags 0x09 leaves 0x08 and fails. Bits at or
                    // beyond `bits` are never cleared.
                    flags ^= (1 << test);
                }
            }
            // 残ビット値が 0 ではない場合は、predefined バイナリ内には無い
            if (flags != 0)
            {
                // Any bit left over is not a declared flag, so the key is rejected.
                throw new LicenseException(Utility.GetMethodName(),
                                           Resource.IDM_INVALID_LICENSE,
                                           key);
            }
        }

        /// <summary>
        /// Builds the expiry deadline from the first registration day stored in GeneralParameter
        /// under the license key.
        /// </summary>
        private DateTime GetLimit(string Key, byte innerLimit)
        {
            // データベースから登録日を取得
            GeneralParameter dao = this.Session.GetDao<GeneralParameter>();
            // The stored value is an encoded date string written by AddRegistrationDay.
            Model.GeneralParameter model = dao.Read(Key);

            DateTime registerDay;
            // Without a stored day, today counts as the registration day, so a key not yet
            // registered gets its full grace period.
            if (model == null)
            {
                registerDay = DateTime.Now;
            }
            else
            {
                registerDay = DateTime.Parse(Encoding.Decode(model.Value));
            }
            // The deadline is taken from 23:59:59 on the registration day, so the last day counts
            // in full.
            DateTime limitDateTime = new DateTime(registerDay.Year,
                                                  registerDay.Month,
                                                  registerDay.Day,
                                                  23,
                                                  59,
                                                  59);//終了ライセンスは日付の最後まで見る

            // Code 251 adds one calendar year instead of a number of days.
            if (innerLimit == OneYearLimitDay)
            {
                return limitDateTime.AddYears(1);
            }
            // A key registered at 09:00 on day D with code 30 expires at 23:59:59 on day D+30.
            return limitDateTime.AddDays(innerLimit);
        }

        private void AddRegistrationDay(Model.License addKey)
        {
            // Keys without a time limit need no registration day.
            if (addKey.Limit == DateTime.MaxValue)
            {
                return;
            }

            GeneralParameter generalParameter = Session.GetDao<GeneralParameter>();
            // An existing record is kept, so a time-limited key keeps the deadline from its
            // earliest recorded registration.
            if (generalParameter.Read(addKey.Key) != null)
            {
                return;
            }

            Model.GeneralParameter dbParameter = new Model.GeneralParameter();
            dbParameter.ParameterKey = addKey.Key;
            // The current time is stored as DateTime.ToString text, encoded; GetLimit decodes it
            // and reads it back with DateTime.Parse.
            dbParameter.Value = Encoding.Encode(DateTime.Now.ToString());
            generalParameter.Create(dbParameter);
        }

        /// <summary>
        /// True only for main licenses whose edition lacks the CALTETIXPro bit; Parse uses it to
        /// add the NotCore option.
        /// </summary>
        private bool IsNotCoreOption(Model.License license)
        {
            //CALTETIX Proを除外
            if ((license.Edition & EditionLicense.CALTETIXPro) != 0)
            {
                return false;
            }

            //非本体ライセンスを除外
            if ((license.Option & OptionLicenses.MainLicense) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// VM移動によるライセンスの再振り分けを行います
        /// </summary>
        /// <param name="sourceVmsId">移動元のサーバの識別子</param>
        /// <param name="destVmsId">移動先のサーバの識別子</param>
        /// <param name="vmList">移動するサーバリスト</param>
        public void Confirm(Guid sourceVmsId, Guid destVmsId, IList<Model.Machine> vmList)
        {

            // Returns without changes when the destination server is unknown, when socket
            // licensing is on and the destination has VMS licensing disabled, when no moved VM is
            // running normally, or when the source server is unknown.
            try
            {
                //VMが管理対象外になるなら何もしない.
                bool hasSocketLicense = this.HasSocketLicense();
                // HasSocketLicense has already run in its own transaction before this read.
                Model.Machine destVms = Utility.ReadMachine(destVmsId);
                if (destVms == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "destVms");
                    return;
                }

                bool isLicenseDisabled = Utility.CompareVmsLicenseMode(destVms, VmsLicenseMode.Disable);
                if (hasSocketLicense && isLicenseDisabled)
                {
                    //ライセンス非課金のサーバに接続されているので何もしない
                    return;
                }

                //今回移動する対象のマシン中で、現在の環境ライセンスに該当するものが一つも無ければ（＝ソケットライセンスなしのネイティブOSだった場合）、何もしない
                List<Model.Machine> vms = this.GetTargetMachines(vmList);
                // Only VMs running normally with Normal or DoublingUp hardware status count; if
                // none do, nothing is reassigned.
                if (vms.Count == 0)
                {
                    return;
                }

                //今回移動する対象の機器からOSを拾い、リストアップしておく
                List<OperatingSystemType> osList = this.GetTargetMachineOS(vms);

                // The source server is read only after the OS types are collected, so a missing
                // source still returns with no changes.
                Model.Machine sourceVms = Utility.ReadMachine(sourceVmsId);
                if (sourceVms == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "sourceVms");
                    return;
                }

                //先と元のVmサーバの両方の現在のマネージャ（L-Serverをホスティングしている）を取得する
                this.ConfirmMoveVM(sourceVms, destVms, vmList, osList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// VM移動時のライセンスの再振り分けを行います
        /// </summary>
        /// <param name="sourceVms">移動元のサーバ</param>
        /// <param name="destVms">移動先のサーバ</param>
        /// <param name="vmList">移動するサーバリスト</param>
        /// <param name="osTypes">移動するサーバのOSリスト</param>
        private void ConfirmMoveVM(Model.Machine sourceVms, Model.Machine destVms, IList<Model.Machine> vmList, List<OperatingSystemType> osTypes)
        {
            // トランザクション定義
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // Runs in a new transaction rather than the instance session. Both installed
                // managers must exist, or the method returns before any connection is changed.
                Model.Manager sourceManager = Utility.ReadInstalledManager(sourceVms);
                Model.Manager destManager = Utility.ReadInstalledManager(destVms);

                if (sourceManager == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "sourceManager");
                    return;
                }
                if (destManager == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "destManager");
                    return;
                }

                // Connections for every VM in vmList are moved, not just the filtered running
                // ones: they are removed from the source manager, then each VM is connected to the
                // destination manager under its own name.
                Machine machineDao = session.GetDao<Machine>();

                //物理マネージャに該当するVMワークの接続を削除
                machineDao.Disconnect(sourceManager, vmList);

                //先のマネージャにVMワークの接続データを作成
                foreach (Model.Machine vm in vmList)
                {
                    machineDao.Connect(destManager, vm, vm.Name);
                }

                //ライセンス課金を再カウント(このトランザクションにするとデッドロックが発生する)
                License licenseDao = session.GetDao<License>();
                // The total comes from a License DAO on this new transaction, and each distinct OS
                // type is confirmed once.
                Model.License total = licenseDao.GetTotalLicense();
                foreach (OperatingSystemType osType in osTypes)
                {
                    total.Confirm(osType);
                }

            }
        }

        private List<Model.Machine> GetTargetMachines(IList<Model.Machine> vmList)
        {
            List<Model.Machine> machines = new List<Model.Machine>();
            foreach (Model.Machine machine in vmList)
            {
                if (machine.RunningStatus == RunningStatus.Normal)
                {
                    // Both conditions must hold: the VM is running normally and its hardware
                    // status is Normal or DoublingUp.
                    if (machine.HardwareStatus == HardwareStatus.Normal || machine.HardwareStatus == HardwareStatus.DoublingUp)
                    {
                        machines.Add(machine);
                    }
                }
            }
            return machines;
        }

        /// <summary>
        /// Computes a full total in its own transaction just to read VMSMode.
        /// </summary>
        private bool HasSocketLicense()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                License licenseDao = session.GetDao<License>();
                Model.License total = licenseDao.GetTotalLicense();
                return total.VMSMode;
            }
        }

        private List<OperatingSystemType> GetTargetMachineOS(IList<Model.Machine> machines)
        {
            List<OperatingSystemType> osList = new List<OperatingSystemType>();
            // Uses the unfiltered running-OS view, so VMs without their own license are still
            // found.
            Dictionary<Guid, int> list = this.GetLogicalServerOSDB(RunningOsQuery);
            foreach (Model.Machine vm in machines)
            {
                if (list.ContainsKey(vm.Identifier))
                {
                    try
                    {
                        OperatingSystemType osType = (OperatingSystemType)list[vm.Identifier];
                        // Each OS type appears once, however many moved VMs share it; VMs missing
                        // from the view add nothing.
                        if (!osList.Contains(osType))
                        {
                            osList.Add(osType);
                        }
                    }
                    catch
                    {
                        //何もしない
                    }
                }
            }
            return osList;
        }

        /// <summary>
        ///     キー文字列に該当するライセンスを返す。
        ///     該当するライセンスがない場合は、 null を返す。
        /// </summary>
        /// <param name="key">キー文字列</param>
        /// <returns>ライセンス</returns>
        public Model.License Read(string key)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), key, "key");
                // Returns the stored row from the adapter without re-parsing the key, unlike
                // GetLicenses.
                return this.TableAdapter.Read(key);
            }
            catch (SqlException exception)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                                              Resource.IDM_SQLEXCEPTION_THROW,
                                              exception,
                                              exception.Number,
                                              exception.Message);
            }
        }

        #endregion
    }
}
