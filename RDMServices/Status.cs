using System;

namespace RDMServices
{
    /// <summary>
    /// Status values handed back from the ReaderLink database calls
    /// (d_recfrst, d_recnext, d_crset, d_recread...).
    /// </summary>
    public static class Status
    {
        //The call succeeded.
        public const Int16 SUCCESS = 0;

    }//end class
}
