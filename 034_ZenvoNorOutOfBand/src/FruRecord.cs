/*
 * Parses a whole FRU record. It validates the common header, cuts out the chassis, board and
 * product areas the header points to, and hands each one to ChassisInfo, BoardInfo or ProductInfo.
 * Header offsets and area lengths are both counted in units of
 * FruRecordAreaStartOffset.SIZE_COEFFICIENT; each area's length comes from that area's own second
 * byte. A failure inside one area is logged as a warning and leaves that property null; the record
 * fails as a whole only when all three are null. Index errors become PimIpmiAnalyzeException, and
 * unexpected exceptions become PimIpmiSystemException.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// 装置情報（管理対象装置の管理情報）返信値を値解釈して提供する
    /// </summary>
    public class FruRecord : CommandResultBase
    {
        /// <summary>
        /// 装置情報エリアから抽出した各情報を提供する
        /// </summary>
        public BoardInfo BoardInfoArea { get; internal set; }
        /// <summary>
        /// シャーシフィールド/情報エリア
        /// </summary>
        public ChassisInfo ChassisInfoArea { get; internal set; }
        /// <summary>
        /// 製品情報エリア
        /// シリアル番号が取得されていない場合OutOfBandMBにて取得した製品情報エリアのシリアル番号が代入されています。
        /// </summary>
        public ProductInfo ProductInfoArea { get; internal set; }


        /// <summary>
        /// 装置情報（管理対象装置の管理情報）返信値を値解釈して特性する
        /// </summary>
        /// <param name="fruDump">Fru Reord</param>
        public FruRecord(byte[] fruDump) : base(fruDump)
        {
            // The constructor does no length check of its own. A dump that is too short shows up
            // as an IndexOutOfRangeException inside AnalyzeResponseData and is reported as
            // PimIpmiAnalyzeException.
            AnalyzeResponseData(fruDump);
        }


        /// <summary>
        /// RawData値を値解釈する
        /// </summary>
        /// <param name="fruDump">FRU Data not checksum</param>
        protected virtual void AnalyzeResponseData(byte[] fruDump)
        {
            try
            {
                // This log line reads every header offset byte before any validation. A dump
                // shorter than the header therefore already fails here, with an index error.
                Logging.Write(Utility.GetMethodName(), Loglevel.DEBUG, string.Format("internal:{0}*8 chassis:{1}*8 board:{2}*8 product:{3}*8 multi{4}*8 Checksum{5}",
                    fruDump[FruRecordAreaStartOffset.INTERNAL]
                    , fruDump[FruRecordAreaStartOffset.CHASSIS]
                    , fruDump[FruRecordAreaStartOffset.BOARD]
                    , fruDump[FruRecordAreaStartOffset.PRODUCT]
                    , fruDump[FruRecordAreaStartOffset.MULTIRECORD]
                    , fruDump[FruRecordAreaStartOffset.TAIL]));

                // CheckSum Check
                if (Utility.Checksum(Utility.GetDumpSubsetByIndex(fruDump, FruRecordAreaStartOffset.COMMON, FruRecordAreaStartOffset.TAIL)) == false)
                {
                    // This checksum covers only the header bytes from COMMON through TAIL. Each
                    // area's own checksum is checked later by its parser.
                    throw new PimIpmiAnalyzeException(string.Format("Header checksum failed. Dump {0}", Utility.BytesToString(Utility.GetDumpSubsetByIndex(fruDump, FruRecordAreaStartOffset.COMMON, FruRecordAreaStartOffset.TAIL))));
                }

                // Format Version Number Check 
                const byte FORMAT_VERSION_NUMBER = 0x01;
                if (fruDump[0] != FORMAT_VERSION_NUMBER)
                {
                    throw new PimIpmiAnalyzeException("Common Header Area version missmatch. Dump " + String.Format("{0:X2}", fruDump[0]));
                }

                // infoAreaSize keeps its last value across iterations. It is recomputed only in
                // the default branch below and is used for slicing and in the warning text.
                int infoAreaStartOffset = 0, infoAreaSize = 0;
                // The loop visits header entries from INTERNAL up to, but not including,
                // MULTIRECORD. The multi-record offset is therefore only logged, never parsed.
                for (int i = FruRecordAreaStartOffset.INTERNAL;
                    i < FruRecordAreaStartOffset.MULTIRECORD;
                    i++)
                {
                    // A zero header byte means the area is absent. It is skipped, and the matching
                    // property stays null.
                    if (fruDump[i] != 0)
                    {
                        // Header bytes count in SIZE_COEFFICIENT units; a header byte of 2 places
                        // the area at byte 2 * SIZE_COEFFICIENT of the dump.
                        infoAreaStartOffset = fruDump[i] * FruRecordAreaStartOffset.SIZE_COEFFICIENT;
                        switch (i)
                        {
                            case FruRecordAreaStartOffset.INTERNAL:
                                break;
                            case FruRecordAreaStartOffset.MULTIRECORD:
                                break;
                            // For the chassis, board and product areas, byte 1 of the area holds
                            // its length in the same units. A length byte of 3 therefore slices 3
                            // * SIZE_COEFFICIENT bytes, trailing checksum included.
                            default:
                                // ChecksumまでSize+1必要 FRU Spec 24.1項
                                infoAreaSize = fruDump[infoAreaStartOffset + 1] * FruRecordAreaStartOffset.SIZE_COEFFICIENT;
                                break;
                        }
                        // Each area is parsed in its own try block. A corrupt chassis area
                        // therefore does not stop the board and product areas from being read.
                        try
                        {
                            switch (i)
                            {
                                case FruRecordAreaStartOffset.CHASSIS:
                                    AnalyzeChassisInfoArea(Utility.GetDumpSubsetBySize(fruDump, infoAreaStartOffset, infoAreaSize));
                                    break;
                                case FruRecordAreaStartOffset.BOARD:
                                    AnalyzeBoardInfoArea(Utility.GetDumpSubsetBySize(fruDump, infoAreaStartOffset, infoAreaSize));
                                    break;
                                case FruRecordAreaStartOffset.PRODUCT:
                                    AnalyzeProductInfoArea(Utility.GetDumpSubsetBySize(fruDump, infoAreaStartOffset, infoAreaSize));
                                    break;
                                case FruRecordAreaStartOffset.INTERNAL:
                                    break;
                                case FruRecordAreaStartOffset.MULTIRECORD:
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (PimIpmiClientException e)
                        {
                            // The warning logs the whole dump, the header index i (labelled
                            // startIndex) and the computed size. The loop then moves on to the
                            // next header entry.
                            Logging.Warn(Utility.GetMethodName(), string.Format("{0} startIndex={1} areaSize={2}", Utility.BytesToString(fruDump), i, infoAreaSize), e);
                        }
                        catch (Exception e)
                        {
                            Logging.Warn(Utility.GetMethodName(), string.Format("{0} startIndex={1} areaSize={2}", Utility.BytesToString(fruDump), i, infoAreaSize), e);
                        }
                    }

                }

                // The record counts as failed only when no area at all was parsed. For example, a
                // record with a good board area and a corrupt product area still succeeds, with
                // ProductInfoArea left null.
                if (ChassisInfoArea == null && ProductInfoArea == null && BoardInfoArea == null)
                {
                    throw new PimIpmiAnalyzeException("FRU Record all area parse error.");
                }
            }
            catch (IndexOutOfRangeException e)
            {
                Logging.Error(Utility.GetMethodName(), Utility.BytesToString(fruDump), e);
                // Index errors from header reads or area slicing are logged together with the dump
                // and rethrown as analysis errors.
                throw new PimIpmiAnalyzeException("Index out of range.", e);
            }
            catch (PimIpmiAnalyzeException e)
            {
                Logging.Error(Utility.GetMethodName(), Utility.BytesToString(fruDump), e);
                // PimIpmiAnalyzeException from the header checks or from the all-areas check is
                // logged and rethrown unchanged.
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), Utility.BytesToString(fruDump), e);
                // Any other exception is wrapped in PimIpmiSystemException, whose message is the
                // original exception's full text.
                throw new PimIpmiSystemException(e.ToString(), e);
            }
        }

        /// <summary>
        /// Chassis Info Areaのバイトデータの解釈
        /// </summary>
        protected virtual void AnalyzeChassisInfoArea(byte[] dumpData)
        {
            // Each of these methods only constructs the matching parser. A constructor failure
            // propagates to the per-area catch in AnalyzeResponseData, so the property keeps its
            // earlier value.
            ChassisInfoArea = new ChassisInfo(dumpData);
        }

        /// <summary>
        /// Board Infomation Areaのバイトデータの解釈
        /// </summary>
        protected virtual void AnalyzeBoardInfoArea(byte[] dumpData)
        {
            // If BoardInfo throws, BoardInfoArea is not assigned, and the failure is handled by
            // the per-area catch.
            BoardInfoArea = new BoardInfo(dumpData);
        }

        /// <summary>
        /// Product Info Areaのバイトデータの解釈
        /// </summary>
        protected virtual void AnalyzeProductInfoArea(byte[] dumpData)
        {
            // If ProductInfo throws, ProductInfoArea is not assigned; the other areas are still
            // tried.
            ProductInfoArea = new ProductInfo(dumpData);
        }
    }
}
