/*
 * Reads the host's current ACPI power state through a vendor command and folds it into the On/Off
 * Power value. GetCurrentACPIPowerState calls the raw method, which sends the command through the
 * base class and returns the first reply byte. It then masks off bit 7 and maps the result with
 * AcpiPowerStateToPowerState.
 */
using System;

namespace ZenvoNor.OutOfBand
{
  public class ExpressOemCmds : CommandBase, IExpressOemCmds
  {
    private const byte netfn = 0x30;
    private const byte GET_CURRENT_ACPI_POWER_STATE = 0xDC;

    public ExpressOemCmds(IRmcpClientControl rmcp)
      : base(rmcp)
    { }

    /// <summary>
    /// Get Current ACPI Power State
    /// </summary>
    /// <returns>Power</returns>
    public Power GetCurrentACPIPowerState()
    {
      // Masking with 0x7F drops bit 7 before the enum cast, so raw bytes 0x85 and 0x05 both become
      // SOFT_OFF_S5G2 and map to Off. A mapping failure is thrown outside any try block here, so
      // it reaches the caller without being wrapped.
      AcpiPowerState acpiState = (AcpiPowerState)(this.GetCurrentACPIPowerStateRaw() & 0x7F);

      return ExpressOemCmds.AcpiPowerStateToPowerState(acpiState);
    }

    /// <summary>
    /// Get Current ACPI Power State(Raw)
    /// </summary>
    /// <returns>byte</returns>
    internal byte GetCurrentACPIPowerStateRaw()
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method);

        byte[] dumpData = this.SendCommand(ExpressOemCmds.netfn, ExpressOemCmds.GET_CURRENT_ACPI_POWER_STATE);

        // The reply must carry at least one byte; only the first is returned and any further bytes
        // are ignored.
        if (dumpData == null || dumpData.Length < 1)
        {
          throw new PimIpmiAnalyzeException("Response Data invalid length " + Utility.BytesToString(dumpData));
        }

        Logging.End(Utility.GetMethodName(), Loglevel.Method);

        return dumpData[0];
      }
      catch (PimIpmiClientException ex)
      {
        // Client exceptions are logged and rethrown unchanged; the next catch logs any other
        // exception and wraps it in PimIpmiSystemException.
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw;
      }
      catch (Exception ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw new PimIpmiSystemException(Utility.GetMethodName(), ex);
      }
    }

    /// <summary>
    /// AcpiPowerState to Power
    /// </summary>
    /// <param name="acpiState">Current ACPI Power State</param>
    /// <returns>Power</returns>
    internal static Power AcpiPowerStateToPowerState(AcpiPowerState acpiState)
    {
        switch(acpiState)
        { 
            case AcpiPowerState.S0:
            case AcpiPowerState.S1:
            case AcpiPowerState.S2:
            case AcpiPowerState.S3:
            case AcpiPowerState.SLEEPING_S1S2S3:
            case AcpiPowerState.G1_SLEEPING_S1S2S3S4:
            case AcpiPowerState.LEGACY_ON:
                return Power.On;

            case AcpiPowerState.S4:
            case AcpiPowerState.SOFT_OFF_S5G2:
            case AcpiPowerState.SOFT_OFF_S4S5:
            case AcpiPowerState.G3:
            case AcpiPowerState.OVERRIDE_S5:
            case AcpiPowerState.LEGACY_OFF:
                return Power.Off;

              // UNKNOWN (0x2A) and every value without a case, such as 0x0B or 0x22, land here,
              // are logged and raise PimIpmiAnalyzeException.
              default:
                string str = string.Format("{0}. unknown power state {1}.", Utility.GetMethodName(), acpiState);

                Logging.Error(Utility.GetMethodName(), str);
                throw new PimIpmiAnalyzeException(str);
        }
    }

    internal enum AcpiPowerState : byte
    {
      S0 = 0x00,
      S1 = 0x01,
      S2 = 0x02,
      S3 = 0x03,
      S4 = 0x04,
      SOFT_OFF_S5G2 = 0x05,
      SOFT_OFF_S4S5 = 0x06,
      G3 = 0x07,
      SLEEPING_S1S2S3 = 0x08,
      G1_SLEEPING_S1S2S3S4 = 0x09,
      OVERRIDE_S5 = 0x0A,
      LEGACY_ON = 0x20,
      LEGACY_OFF = 0x21,
      UNKNOWN = 0x2A,
    }

  }


}
