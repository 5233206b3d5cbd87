using System.Collections.Generic;
using RDMServices;

namespace RDMFacilityDb
{
    public class BUILDINGS
    {
        /// <summary>
        /// R_BUILD=2
        /// </summary>
        public const short RecType = 2;

        /// <summary>
        /// r_cliduid    l bu_uid;
        /// 
        ///    endFrecord; 
        ///    R_FACZON,
        ///    d_field   dba bu_fac_zon;
        ///
        ///    endFrecord; 
        ///    R_FACDESC,
        ///    d_field   dba bu_desc;
        ///
        ///    endFrecord; 
        ///    R_BUILD,
        ///    d_field   c25 bu_bld;
        ///
        ///    endFrecord; 
        ///</summary>
        private const int byteArrySize = 42; 

        /// <summary>
        /// Shared static result. Each Export call clears and refills it, so readers only ever see
        /// the most recent export.
        /// </summary>
        public static List<BUILDING> buildings = new List<BUILDING>();

        public static int Export(Database db)
        {
            buildings.Clear();

            int id = 1;

            // read in data
            short status = Database.d_recfrst(BUILDINGS.RecType, db.DbHandle);
            // Any nonzero status ends the walk. With no records the list stays empty and Export
            // returns 0.
            while (status == 0)
            {
                // A new buffer is allocated for each record. At 42 bytes it covers every offset
                // the constructor reads, since the name ends at 37.
                byte[] data = new byte[byteArrySize];
                Database.d_recread(BUILDINGS.RecType, ref data[0], db.DbHandle);

                // IDs count from 1 in read order, so a building's ID reflects its position in the
                // walk and not a stored key.
                BUILDING building = new BUILDING(db, data, id++);

                buildings.Add(building);

                status = Database.d_recnext(db.DbHandle);
            }

            // get dba strings after contentIDs for all files have been loaded (database has exclusive lock, prevent spot lock errors)
            foreach (var building in buildings)
            {
                building.description = FACILITY_DESCRIPTIONS.GetFacilityDescriptionByAddress(db, building.description_dba);
                building.notes = Database.GetRecordNotes(building.recAddr, db);
            }

            return buildings.Count;
        }

    }

    ///<summary>
    ///
    /// The client file BUILDING_LIST is used to describe buildings and their building 
    /// zones.
    ///
    ///  client_file  BUILDING_LIST  1
    ///
    ///int bu_uid;
    ///char bu_fac_zon[30];
    ///char bu_desc[30];
    ///char bu_bld[25];
    ///
    /// CHECKSUM =  49960 16488 49960 16488
    ///
    ///</summary>
    public class BUILDING
    {
        public DB_ADDR facility_zone_dba =  new DB_ADDR();
        public DB_ADDR description_dba = new DB_ADDR();
        public string building_name = string.Empty;
        public string description = string.Empty;
        public List<string> notes = new List<string>();
        public DB_ADDR recAddr = new DB_ADDR();

        public int ID = 0;

        /// <summary>
        /// Layout as read here: two six-byte DB_ADDRs at 0 and 6, then a 25-byte name at 12, so
        /// data must hold at least 37 bytes. recAddr has to be taken while this record is still
        /// current, before the caller calls d_recnext.
        /// </summary>
        public BUILDING(Database db, byte[] data, int rowId)
        {
            facility_zone_dba  = new DB_ADDR(data, 0);
            description_dba  = new DB_ADDR(data, 0 + 6);
            building_name  = Database.GetStringFromByteArrayStartingFromOffset( data, 0 + 12, 25);

            ID = rowId;

            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            notes = Database.GetRecordNotes(Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle), db);
        }


    }
}
