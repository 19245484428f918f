using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Pim
{
	///<summary>
	///各IConnectorのエラーセンサ特定を拡張するため先行実装したインターフェイスです。
	///</summary>
	internal interface IErrorSensor
	{
		///<summary>ERROR扱いとするセンサ</summary>
		Sensor ErrorSensor { get; set; }
	}
}
