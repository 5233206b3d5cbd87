/*
 * Loads every record of type 25, each just one 6-byte address, into the static list
 * UNASSIGNEDS.unassigneds and returns the count.
 */
using System;
using System.Collections.Generic;

namespace RDMFacilityDb
{
    public class UNASSIGNEDS
    {
        public const short RecType = 25;
        /// <summary>
        /// Public, unlike the private byteArrySize of the other record classes. It sizes each read
        /// buffer.
        /// </summary>
        public const short RecSize = 6;

        public static List<UNASSIGNED> unassigneds = new List<UNASSIGNED>();
        public static int Export(RDMServices.Database db)
        {
            unassigneds.Clear();    // Clear all rows
            int rowCount = 1;
            short dbStatus;

            for (dbStatus = RDMServices.Database.d_recfrst(RecType, db.DbHandle); dbStatus == 0; dbStatus = RDMServices.Database.d_recnext(db.DbHandle))
            {
                byte[] data = new byte[RecSize];
                RDMServices.Database.d_recread(RecType, ref data[0], db.DbHandle);

                UNASSIGNED unassigned = new UNASSIGNED(db, data, rowCount++);

                unassigneds.Add(unassigned);
            }
            
            return unassigneds.Count;
        }
    }

    public class UNASSIGNED
    {
        public RDMServices.DB_ADDR description_dba;
        public RDMServices.DB_ADDR recAddr;
        public int ID;

        /// <summary>
        /// The third argument is the 1-based row number that Export passes in.
        /// </summary>
        public UNASSIGNED(RDMServices.Database db, byte[] data, int id)
        {
            description_dba = new RDMServices.DB_ADDR(data, 0);
            recAddr = RDMServices.Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }
    }
}
