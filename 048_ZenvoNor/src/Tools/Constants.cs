namespace ZenvoNor.Tools
{

    /// <summary>
    /// A class having the constant for User input check.
    /// </summary>
    internal static class Constants
    {

        /// <summary>
        /// The minimum value of the limit of the CPU performance. Unit:[MHz]
        /// </summary>
        internal const int MIN_CPU_LIMIT_MB = 0;


        /// <summary>
        /// The maximum value of the limit of the CPU performance. Unit:[MHz]
        /// </summary>
        internal const int MAX_CPU_LIMIT_MB = 99999;


        /// <summary>
        /// The minimum value of the reservation of the CPU performance. Unit:[MHz]
        /// </summary>
        internal const int MIN_CPU_RESERVATION_MB = 0;


        /// <summary>
        /// The maximum value of the reservation of the CPU performance. Unit:[MHz]
        /// </summary>
        internal const int MAX_CPU_RESERVATION_MB = 99999;


        /// <summary>
        /// The minimum value of the memory size. Unit:[MB]
        /// </summary>
        internal const int MIN_MEMORY_SIZE_MB = 1;


        /// <summary>
        /// The maximum value of the memory size. Unit:[MB]
        /// </summary>
        internal const int MAX_MEMORY_SIZE_MB = 99999999;


        /// <summary>
        /// The minimum value of the limit of the memory size. Unit:[MB]
        /// </summary>
        internal const int MIN_MEMORY_LIMIT_MB = 0;


        /// <summary>
        /// The maximum value of the limit of the memory size. Unit:[MB]
        /// </summary>
        internal const int MAX_MEMORY_LIMIT_MB = 99999999;


        /// <summary>
        /// The minimum value of the reservation of the memory size. Unit:[MB]
        /// </summary>
        internal const int MIN_MEMORY_RESERVATION_MB = 0;


        /// <summary>
        /// The maximum value of the reservation of the memory size. Unit:[MB]
        /// </summary>
        internal const int MAX_MEMORY_RESERVATION_MB = 99999999;
    }
}
