using System;

namespace ZenvoNor.Model
{
    public class MediaVersion
    {
        /// <summary>
        /// These defaults must stay parsable by System.Version, because the constructors use them
        /// without a guard.
        /// </summary>
        private const string TALTANORMinVersion = "3.1";
        private const string VPCCMinVersion = "4.3";
        /// <summary>
        /// SSCの最低動作バージョン
        /// </summary>
        public Version TALTANOR { get; private set; }
        /// <summary>
        /// VPCCの最低動作バージョン
        /// </summary>
        public Version VPCC { get; private set; }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MediaVersion()
        {
            TALTANOR = new Version(TALTANORMinVersion);
            VPCC = new Version(VPCCMinVersion);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="taltanor">SSCの最低動作バージョン</param>
        /// <param name="vpcc">VPCCの最低動作バージョン</param>
        public MediaVersion(string taltanor, string vpcc)
        {
            // If either string fails to parse, both versions fall back to the defaults, so a valid
            // value paired with an invalid one is discarded.
            try
            {
                TALTANOR = new Version(taltanor);
                VPCC = new Version(vpcc);
            }
            catch
            {
                TALTANOR = new Version(TALTANORMinVersion);
                VPCC = new Version(VPCCMinVersion);
            }
        }
        /// <summary>
        /// 製品毎の最低動作バージョンを取得する。
        /// </summary>
        /// <param name="edition">製品</param>
        /// <returns>最低バージョン</returns>
        public Version GetMediaVersion(EditionLicense edition)
        {
            // Any VPCC edition bit selects the VPCC minimum, even when TALTANOR edition bits are also
            // set. All other editions, including None, get the TALTANOR minimum.
            if ((edition & (EditionLicense.VpccStarter | EditionLicense.VpccStandard)) > 0)
            {
                return VPCC;
            }
            return TALTANOR;
        }
    }
}
