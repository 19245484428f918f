/*
 * Maps a disk share count to a SharesInfo: the preset values 2000, 1000 and 500 get the levels
 * high, normal and low, any other value gets custom, and shares always holds the number given.
 */
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
    internal class SharesInfoObject
    {

        public static SharesInfo ConvertDiskShares(int value)
        {
            var result = new SharesInfo
            {
                shares = value,
            };

            if (value == 2000) { result.level = SharesLevel.high; return result; }
            if (value == 1000) { result.level = SharesLevel.normal; return result; }
            if (value == 500) { result.level = SharesLevel.low; return result; }

            result.level = SharesLevel.custom;
            return result;
        }
    }
}
