using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// タイマーの一定間隔で繰り返しの場合呼び出されるイベントハンドラーのデリゲート
    /// </summary>
    public delegate void ElapsedEventHandler(Object sender, ElapsedEventArgs e);
}
