/*
 * Sends sensor network-function requests through the inherited SendCommand and turns the responses
 * into SensorReadingInfo or SensorEvt values. GetSensorInfo reads a sensor and asks for its
 * event-enable setting only when the reading carries some state. GetAllSensorInfo repeats this
 * over an SDR array and skips sensors that fail with a completion-code or analyze error.
 * SetSensorEventEnable writes the same two bit patterns that GetSensorEventEnable decodes.
 * PetAcknowledge is static and answers a PET trap without a session. Public methods rethrow
 * PimIpmiClientException after Utility.CheckThreadAbortException and wrap any other exception in
 * PimIpmiSystemException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.OutOfBand;


namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Sensorに関するコマンドを実行するクラス
    /// </summary>
    public class StdSensorCmds : CommandBase, ISensorCmds
    {
        private const Netfn netfn = Netfn.Sensor;
        /// <summary>
        /// Command bytes that each SendCommand call pairs with the sensor network function.
        /// </summary>
        private const byte PET_ACKNOWLEDGE = 0x17;
        private const byte SET_SENSOR_EVENT_ENABLE = 0x28;
        private const byte GET_SENSOR_EVENT_ENABLE = 0x29;
        private const byte GET_SENSOR_READING = 0x2D;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rmcp"></param>
        public StdSensorCmds(IRmcpClientControl rmcp)
            : base(rmcp)
        {
        }

        /// <summary>
        /// GetSensorInfoコマンドを実行する
        /// </summary>
        /// <param name="minisdr"></param>
        /// <returns></returns>
        public virtual SensorReadingInfo GetSensorInfo(MiniSensorSdr minisdr)
        {
            try
            {
                if (minisdr == null)
                {
                    throw new PimIpmiArgumentException("minisdr is null");
                }

                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur, "SensorNumber = " + String.Format("{0:X2}", minisdr.SensorNumber));


                // The reading is always fetched first, because its parsed state decides whether
                // the second request is sent.
                SensorReadingInfo ret = GetSensorReading(minisdr);

                // All three conditions must hold. A reading with no state, no value and
                // NotAvailable status is reported as Unknown without sending Get Sensor Event
                // Enable, which saves one request per unavailable sensor.
                if (ret.ReadingState == null && ret.ReadingValue == null && ret.CurrentSensorState == SensorReadingInfo.SensorState.NotAvailable)
                {
                    //センサ状態不明 → 無効としても取得しないと同等とする
                    ret.SensorEvent = SensorEvt.Unknown;
                }
                else
                {
                    //Status有効
                    ret.SensorEvent = GetSensorEventEnable(minisdr.SensorNumber);
                }

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);

                return ret;
            }
            catch (PimIpmiClientException e)
            {
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <summary>
        /// GetSensorReadingコマンドを実行する
        /// </summary>
        /// <param name="minisdr"></param>
        /// <returns></returns>
        internal virtual SensorReadingInfo GetSensorReading(MiniSensorSdr minisdr)
        {
            // The request payload is the single sensor number byte. Parsing the response and
            // linking it to the SDR is left to SensorReadingInfo.
            byte[] rawdata = this.SendCommand(netfn, GET_SENSOR_READING, new byte[] 
            { 
                minisdr.SensorNumber 
            });

            return new SensorReadingInfo(rawdata, minisdr);
        }

        /// <summary>
        /// GetSensorEventEnableコマンドを実行する
        /// </summary>
        /// <param name="sensorNum"></param>
        /// <returns></returns>
        internal virtual SensorEvt GetSensorEventEnable(byte sensorNum)
        {
            byte[] res =
                this.SendCommand(netfn, GET_SENSOR_EVENT_ENABLE, new byte[] { sensorNum });

            // A null response or one longer than five bytes is rejected as unparseable.
            if ((res == null) ||
                (res.Length > 5))
            {
                throw new PimIpmiAnalyzeException(
                    "Response Data is Invalid. " + Utility.BytesToString(res));
            }

            ByteBuffer bb = ByteBuffer.LittleEndian.Wrap(res);

            var ret = SensorEvt.Unknown;
            // Only the top two bits of the first response byte are decoded. 0xC0 gives Enable,
            // 0x40 gives Disable, and 0x00 or 0x80 give Unknown. Example: 0xC7 & 0xC0 = 0xC0 gives
            // Enable; 0x85 & 0xC0 = 0x80 gives Unknown.
            switch (bb.UnpackByte(0) & 0xC0)
            {
                case 0x00:
                    ret = SensorEvt.Unknown;
                    break;
                case 0x40:
                    ret = SensorEvt.Disable;
                    break;
                case 0xC0:
                    ret = SensorEvt.Enable;
                    break;
                case 0x80:
                    ret = SensorEvt.Unknown;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// GetAllSensorInfoコマンドを実行する
        /// </summary>
        /// <param name="sdrAry"></param>
        /// <returns></returns>
        public virtual SensorReadingInfo[] GetAllSensorInfo(MiniSensorSdr[] sdrAry)
        {
            try
            {
                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur);

                if (sdrAry == null)
                {
                    throw new PimIpmiArgumentException("Argument is null");
                }

                List<SensorReadingInfo> retList = new List<SensorReadingInfo>();

                // Sensors are queried one at a time. A completion-code or analyze error on one
                // sensor is logged with its number and the loop moves on, so the result can be
                // shorter than sdrAry and its positions no longer match the input. Any other
                // exception ends the whole call.
                foreach (MiniSensorSdr sdr in sdrAry)
                {
                    try
                    {
                        retList.Add(GetSensorInfo(sdr));
                    }
                    catch (PimIpmiCmpCodeException e)
                    {
                        // CompletionCode Error
                        Logging.Write(Utility.GetMethodName(),
                            Loglevel.Error, "CompletionCodeError. Code = " + String.Format("{0:X2}", e.CompletionCode) +
                            " Sensor=" + String.Format("{0:X2}", sdr.SensorNumber));
                    }
                    catch (PimIpmiAnalyzeException)
                    {
                        //次に進む
                        Logging.Write(Utility.GetMethodName(),
                            Loglevel.Error, "AnalyzeError. Sensor=" + String.Format("{0:X2}", sdr.SensorNumber));

                    }
                }

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);

                return retList.ToArray();
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);

                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <summary>
        /// SetSensorEventEnableコマンドを実行する
        /// </summary>
        /// <param name="sensorNumber"></param>
        /// <param name="status"></param>
        public void SetSensorEventEnable(byte sensorNumber, bool status)
        {
            try
            {
                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur, "SensorNumber = " + String.Format("{0:X2}", sensorNumber) + " Status = " + status);

                // False sends 0x40 and true sends 0xC0. These are the same values
                // GetSensorEventEnable maps to Disable and Enable, so a set followed by a get
                // reads back the chosen state.
                byte[] data = new byte[] { sensorNumber, 0x40 };
                if (status)
                {
                    data = new byte[] { sensorNumber, 0xC0 };
                }
                SendCommand(netfn, SET_SENSOR_EVENT_ENABLE, data);

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <summary>
        /// PetAcknowledgeコマンドを実行する
        /// </summary>
        /// <param name="args"></param>
        public static void PetAcknowledge(PetEventArgs args)
        {
            try
            {
                if (args == null)
                {
                    throw new PimIpmiArgumentException("args is null");
                }

                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur, "Send Ack to " + args.AgentAddress.ToString());

                // The acknowledge payload is the 12-byte array rebuilt from the trap's sequence
                // number, timestamp, source, sensor and event data fields.
                byte[] varBindingsAryForAck = args.VariableBindingsInfo.ToBytesAryForAck();

                try
                {
                    // The request is sent without a session to the agent address taken from the
                    // trap, so no connection of this instance is used. Completion-code and analyze
                    // errors from this send are logged as warnings and swallowed, so the method
                    // returns normally; only other failures reach the outer handlers.
                    RmcpClientControl.SessionlessSendCommand(args.AgentAddress, (byte)Netfn.Sensor, StdSensorCmds.PET_ACKNOWLEDGE, varBindingsAryForAck);
                }
                catch (PimIpmiCmpCodeException e)
                {
                    //BMCのセッションが切れて、FSASPから接続するとComCodeError返ってくるんだが・・
                    Logging.Write(Utility.GetMethodName(), Loglevel.Warning,
                       "Request=" + Utility.BytesToString(varBindingsAryForAck) + " Exception=" + e.ToString());
                }
                catch (PimIpmiAnalyzeException e)
                {
                    //戻り値なしの場合の為、例外を無視する
                    Logging.Write(Utility.GetMethodName(), Loglevel.Warning,
                       "Receive Data is empty. But continue processing. " + e.ToString());
                }

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

    }
}
