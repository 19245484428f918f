using System;

namespace ZenvoNor.OutOfBand
{
  /// <summary>
  /// ๆฐ่ฆๆๅญๅใ่ฆ็ฅใใไปใฎใฏใฉในใกใฝใใใไฝฟใ๏ผใฟใผใใคใๅคๆฐๅฎ็พฉใง่ฟใๅคใฎไปฃใใใซใไฝฟใ
  /// </summary>
  public class NewLineEventArgs : EventArgs
  {
    /// <summary>
    /// ๆฐ่ฆๆๅญๅ่ฆ็ฅๆใฎๆๅญๅ
    /// </summary>
    public string Line { get; internal set; }
    /// <summary>
    /// ๆฐ่ฆๆๅญๅ่ฆ็ฅๆใฎๆ็ฅๅ็ผ็ใฎๆ็ฎ
    /// </summary>
    public DateTime Date { get; internal set; } 
  }
}
