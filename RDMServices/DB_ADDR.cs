using System;
using System.Linq;

namespace RDMServices
{
    /// <summary>
    /// Class to allow us to gather the DB_ADDR returned from ReaderLink database calls
    /// and use them along with database methods.
    /// </summary>
    public class DB_ADDR
    {
        //Public values so that we can get at them easily.
        public ushort file;
        public ushort slothi;
        public ushort slotlo;

        //The null address: file, slothi and slotlo are all 0.
        public DB_ADDR()
        {
        }

        /// <summary>
        /// Reads three ushorts in the platform byte order used by BitConverter. It needs 6 bytes
        /// from startIndex and throws if fewer remain.
        /// </summary>
        public DB_ADDR(byte[] data, int startIndex)
        {
            this.file = BitConverter.ToUInt16(data, startIndex);
            this.slothi = BitConverter.ToUInt16(data, startIndex + 2);
            this.slotlo = BitConverter.ToUInt16(data, startIndex + 4);
        }

        public Address GetAddressStruc()
        {
            Address ad;
            ad.file = this.file;
            ad.slothi = this.slothi;
            ad.slotlo = this.slotlo;
            // The Address struct also carries the combined slot number.
            ad.RecId = this.RecId;

            return ad;
        }

        public uint RecId
        {
            get
            {
                // slothi is the high 16 bits and slotlo the low 16 bits; for example, slothi 1 and
                // slotlo 2 give 65538. file is not part of RecId.
                return (UInt32)slothi << 16 | slotlo;
            }
        }//end RecId

    }//end class
}
