namespace RDMServices
{
    /// <summary>
    /// ReaderLink application return codes.
    /// </summary>
    public enum d_applic
    {
        //The call succeeded.
        d_rcok = 0
    }
}
