namespace ElnoLia.TwilioServer
{
    public enum GatherFinishKeyType
    {
        /// <summary>
        /// No FinishOnKey='' attribute specified
        /// </summary>
        NoFinishKey,
        /// <summary>
        /// FinishOnKey="#" is set
        /// </summary>
        DefaultFinishKey,
    }
}
