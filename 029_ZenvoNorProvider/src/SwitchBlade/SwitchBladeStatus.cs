/*
 * Connection states numbered 0 to 6; Disconnect is 0 and so is the default value.
 */
namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// <para>スイッチ接続状態</para>
    /// </summary>
    public enum SwitchBladeStatus
    {
        Disconnect = 0,
        Connect = 1,
        Login = 2,
        Execute = 3,
        Conft = 4,
        Interface = 5,
        Port = 6,
    }
}
