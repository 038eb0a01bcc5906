namespace DalveVan.FIDO
{
    /// <summary>
    /// State of a DeviceFIDOApp row: 0 while enrolment runs, 1 once enrolled (as the enrolment
    /// writes it), 2 after a failed signature.
    /// </summary>
    public enum FIDODeviceWorkFlowState
    {
        Init = 0,
        Failed = 2
    }
}
