/*
 * Thin entry points for host profiles (fetch, set, create, update, delete, enumerate), plus
 * per-machine feature enabling and a hardware parts diagnosis. Each method forwards its arguments
 * to a command object and invokes it. The three writers that return a profile (set, create and
 * update) run two commands in sequence: the write, then a fresh GetHostProfile. The caller thus
 * receives the profile as read back after the write, not the object it passed in. Both
 * enumerations share one command and also pass the calling method's name.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;

    /// <summary>
    /// UniversalConnectorにおけるHostProfile機能実現クラスです。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// 指定されたマシンのホストプロファイルを取得する
        /// </summary>
        /// <param name="type">プロファイルの種別</param>
        /// <param name="targetId">プロファイルの取得に用いるID</param>
        /// <returns>指定されたマシンのホストプロファイル</returns>
        public CustomProfile GetHostProfile(ElementType type, Guid targetId)
        {
            // Type and id together select the profile; the result is returned unchanged.
            return new GetHostProfile(type, targetId).Invoke();
        }

        /// <summary>
        /// 指定されたマシンにホストプロファイルを設定する
        /// </summary>
        /// <param name="type">プロファイルの種別</param>
        /// <param name="targetId">プロファイルの取得に用いるID</param>
        /// <param name="hostProfile">新プロファイル</param>
        /// <param name="updatePasswords">パスワード更新指定リスト</param>    
        /// <returns>新プロファイル</returns>
        public CustomProfile SetHostProfile(ElementType type, Guid targetId, CustomProfile hostProfile, Dictionary<string, bool> updatePasswords)
        {
            // The write's result is ignored; the profile is re-read below with the same type and
            // id.
            new SetHostProfile(type, targetId, hostProfile, updatePasswords).Invoke();
            return new GetHostProfile(type, targetId).Invoke();
        }

        /// <summary>
        /// 指定された機器の機能使用可否状態を設定する。
        /// </summary>
        /// <param name="machineIdentifier">対象とする機器の識別子。</param>
        /// <param name="funcValue">機能識別子。</param>
        /// <param name="enable">True->使用可、False->使用不可</param>
        public void ControlFeature(Guid machineIdentifier, TALTANORSupportFeatures funcValue, bool enable)
        {
            new ControlFeature(machineIdentifier, funcValue, enable).Invoke();
        }

        /// <summary>
        /// 指定された機器の機能使用可否状態を取得する。
        /// </summary>
        /// <param name="machineId">対象とする機器の識別子。</param>
        /// <returns>機能と対応する可否の状態。</returns>
        public IEnumerable<NotSupportedFeature> GetDisabledFeature(Guid machineId)
        {
            return new GetDisabledFeature(machineId).Invoke();
        }

        /// <summary>
        /// ハードウェア資源からパーツ状態を構成し、HardwarePartsStatusテーブルの状態を更新します。
        /// </summary>
        /// <param name="machineId">マシン識別子。</param>
        /// <param name="isFlagForHWStutas">状態を更新するかどうかのフラグ。</param>
        /// <returns>処理結果。</returns>
        [API(Outline = "ComprehensiveDiagnosisHardwarePartsStatus")]
        public string ComprehensiveDiagnosisHardwarePartsStatus(Guid machineId, bool isFlagForHWStutas)
        {
            // The flag is passed through to the command, and the command's result string is
            // returned as is.
            return new ComprehensiveDiagnosisHardwarePartsStatus(machineId, isFlagForHWStutas).Invoke();
        }

        /// <summary>
        /// ホストプロファイルを列挙する
        /// </summary>
        /// <returns>列挙したものをシリアライズ可能な値として返す</returns>
        public IEnumerable<CustomProfile> EnumerateHostProfile()
        {
            // Guid.Empty and ElementType.Parts are the no-target arguments. The reflected name
            // here is "EnumerateHostProfile", so renaming this method changes what the command
            // receives.
            return new EnumerateHostProfile(
                Guid.Empty,
                ElementType.Parts,
                System.Reflection.MethodBase.GetCurrentMethod().Name).Invoke();
        }

        /// <summary>
        /// ホストプロファイルを列挙する
        /// </summary>
        /// <param name="targetId">参照しているもの</param>
        /// <param name="targetType">参照しているものの種類</param>
        /// <returns>列挙したものをシリアライズ可能な値として返す</returns>
        public IEnumerable<CustomProfile> EnumerateReferenceHostProfile(Guid targetId, ElementType targetType)
        {
            // Same command, but with a real target. The name passed is
            // "EnumerateReferenceHostProfile", which, apart from the arguments, is all that tells
            // the two callers apart.
            return new EnumerateHostProfile(
                targetId,
                targetType,
                System.Reflection.MethodBase.GetCurrentMethod().Name).Invoke();
        }

        /// <summary>
        /// ホストプロファイルを作成する
        /// </summary>
        /// <param name="hostProfile">作成されるプロファイル情報</param>
        /// <param name="updatePasswords">パスワード更新指定リスト</param>
        /// <returns>作成したプロファイル情報</returns>
        public CustomProfile CreateHostProfile(CustomProfile hostProfile, Dictionary<string, bool> updatePasswords)
        {
            // The command returns the new profile's id, which is used below to read it back.
            var id = new CreateHostProfile(hostProfile, updatePasswords).Invoke();
            // Always read back as ElementType.CustomProfile.
            return new GetHostProfile(ElementType.CustomProfile, id).Invoke();
        }

        /// <summary>
        /// ホストプロファイルを削除
        /// </summary>
        /// <param name="hostProfileIdList">対象のホストプロファイル一覧</param>
        public void DeleteHostProfile(List<Guid> hostProfileIdList)
        {
            // The id list is passed through unchanged.
            new DeleteHostProfile(hostProfileIdList).Invoke();
        }

        /// <summary>
        /// ホストプロファイルを更新
        /// </summary>
        /// <param name="hostProfile">ホストプロファイル情報</param>
        /// <param name="updatePasswords">パスワード更新指定リスト</param>
        /// <returns>更新後の情報</returns>
        public CustomProfile UpdateHostProfile(CustomProfile hostProfile, Dictionary<string, bool> updatePasswords)
        {
            // The read-back uses the id returned by the update, not one taken from hostProfile.
            var id = new UpdateHostProfile(hostProfile, updatePasswords).Invoke();
            return new GetHostProfile(ElementType.CustomProfile, id).Invoke();
        }
    }
}
