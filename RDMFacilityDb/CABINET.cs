/*
 * Loads cabinet records of type 35 into the static cabinets list, each a 6-byte description
 * address followed by a 21-byte name, 27 bytes in all. Export clears the list, decodes every
 * record with a 1-based ID, and then fetches notes by each cabinet's saved address.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class CABINETS
    {
        public const short RecType = 35;
        private const int byteArrySize = 27;

        public static List<CABINET> cabinets = new List<CABINET>();
        public static int Export(RDMServices.Database db)
        {
            cabinets.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle);
                dbStatus == 0;
                dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[byteArrySize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                CABINET cb = new CABINET(db, data, rowCount++);

                cabinets.Add(cb);
            }

            foreach (CABINET cb in cabinets)
            {

                // The walk has already moved past every record, so the address captured in the
                // constructor is used instead of the current record.
                cb.notes = RDMServices.Database.GetRecordNotes(cb.recAddr, db);

            }

            return cabinets.Count;
        }
    }

    public class CABINET
    {
        public string cabinet_name = string.Empty;
        public List<string> notes = new List<string>();

        public RDMServices.DB_ADDR description_dba;
        public RDMServices.DB_ADDR recAddr;
        public int ID;

        public CABINET(RDMServices.Database db, byte[] data, int rowId)
        {
            description_dba = new RDMServices.DB_ADDR(data, 0);
            cabinet_name = RDMServices.Database.GetStringFromByteArrayStartingFromOffset(data, 6, 21);
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = rowId;
        }
    }
}
