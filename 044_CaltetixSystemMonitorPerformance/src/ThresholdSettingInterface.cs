namespace Caltetix.SystemMonitor.Performance
{
   /// <summary>
   /// Settings pass as object in both directions, so a type mismatch shows up only at a runtime
   /// cast.
   /// </summary>
   public interface ThresholdSettingInterface
   {
       /// <summary>
       /// 設定値返し用メソッド
       /// </summary>
       /// <returns>XML（ThresholdEntryForSetting XmlRoot）</returns>
       object GetSetting();

       /// <summary>
       /// 設定値セット用メソッド
       /// </summary>
       /// <param name="obj">ThresholdEntryForSetting</param>
       void SetSetting(object obj);
   }
}
