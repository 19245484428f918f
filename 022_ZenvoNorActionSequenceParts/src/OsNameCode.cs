namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// OS name codes the parts compare with (written from CheckCustomProfile): 0 is the code of no
    /// OS name, as 007's CustomProfile DAO reads it (it fills a code only while the code is 0).
    /// </summary>
    static class OsNameCode
    {
        internal const int UnKnown = 0;
    }
}
