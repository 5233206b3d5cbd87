/*
 * Reads five record types from the site database into static lists of record objects. Each type
 * has a holder class with an Export method and a record class that decodes a fixed-length byte
 * buffer. Each Export walks the records of its type with d_recfrst and d_recnext, copies the raw
 * bytes with d_recread, and passes them to the record constructor with a 1-based running ID.
 * Constructors must run while the record just read is still current, because that is when they
 * capture its database address. SITES and SITE_USERS later use that saved address in a second pass
 * to attach notes, and other code reads the filled lists after Export returns.
 */
using System;
using System.Collections.Generic;

using RDMServices;

namespace RDMSiteDb
{
    /// <summary>
    /// Holder for site records of type 0; Export fills its static list, which other code reads
    /// afterwards.
    /// </summary>
    public class SITES
    {
        public const short RecType = 0;
        /// <summary>
        /// Size of one site record in bytes; it equals the end of the last field SITE decodes,
        /// contact2_fax at offset 636 plus 50 = 686.
        /// </summary>
        const int recordLength = 686;

        public static List<SITE> sites = new List<SITE>();

        /// <summary>
        /// Returns the list count after loading. With no site records d_recfrst returns nonzero,
        /// the loop never runs, the notes pass has nothing to visit, and the count stays as it was.
        /// </summary>
        public static int Export(Database db)
        {
            // IDs are positional: the first record read gets 1, the second 2, and so on, in the
            // order d_recfrst and d_recnext yield them.
            int nextIndex = 1;
            short res = Database.d_recfrst(SITES.RecType, db.DbHandle);

            // Any nonzero status from d_recfrst or d_recnext ends the walk, whether it marks the
            // end of the records or some other result.
            while (res == 0)
            {
                // d_recread writes the record through a reference to the first element, so the
                // array must be at least recordLength bytes long.
                byte[] data = new byte[recordLength];
                Database.d_recread(SITES.RecType, ref data[0], db.DbHandle);

                // The constructor reads the address of the current record, so it has to run before
                // d_recnext moves the cursor on.
                SITE site = new SITE(db, data, nextIndex++);
                sites.Add(site);

                res = Database.d_recnext(db.DbHandle);
            }

            // Notes are fetched only after every record has been read. Each site's saved recAddr
            // is used because by now the current record is no longer that site.
            foreach (SITE site in sites)
            {
                site.notes = Database.GetRecordNotes(site.recAddr, db);
            }

            return sites.Count;
        }
    }

    /// <summary>
    /// Decoded site record: a 6-byte DB_ADDR at offset 0, then fixed-width text fields packed back
    /// to back with no gaps. For example, install_date spans bytes 6–35 and serial_no starts at 36.
    /// </summary>
    public class SITE
    {
        /// <summary>
        /// Database address taken from the record's first six bytes; it is kept as an address and
        /// not resolved to text here.
        /// </summary>
        public DB_ADDR description_dba;
        public string install_date;
        public string serial_no;
        public string customer_name;
        public string address1;
        public string address2;
        public string city;
        public string state;
        public string zip;
        public string country;
        public string contact1_name;
        public string contact1_phone;
        public string contact1_fax;
        public string contact2_name;
        public string contact2_phone;
        public string contact2_fax;
        /// <summary>
        /// 1-based position of this record in the order Export read it, not a value stored in the
        /// record bytes.
        /// </summary>
        public int ID;
        /// <summary>
        /// Filled by SITES.Export after all sites are read; it stays empty for a SITE built any
        /// other way.
        /// </summary>
        public List<string> notes = new List<string>();
        /// <summary>
        /// Address of the record that was current on the database handle when the constructor ran.
        /// </summary>
        public DB_ADDR recAddr;

        /// <summary>
        /// Expects the buffer of the record that is current on db, at least 686 bytes long; each
        /// field is copied out of it by a fixed offset and width.
        /// </summary>
        public SITE(Database db, byte[] data, int id)
        {
            ID = id;
            description_dba = new DB_ADDR(data, 0);
            install_date = Database.GetStringFromByteArrayStartingFromOffset(data, 6, 30);
            serial_no = Database.GetStringFromByteArrayStartingFromOffset(data, 36, 30);
            customer_name = Database.GetStringFromByteArrayStartingFromOffset(data, 66, 50);
            address1 = Database.GetStringFromByteArrayStartingFromOffset(data, 116, 50);
            address2 = Database.GetStringFromByteArrayStartingFromOffset(data, 166, 50);
            city = Database.GetStringFromByteArrayStartingFromOffset(data, 216, 50);
            state = Database.GetStringFromByteArrayStartingFromOffset(data, 266, 50);
            // zip is the only 20-byte text field, so country starts at 316 + 20 = 336 rather than
            // 366.
            zip = Database.GetStringFromByteArrayStartingFromOffset(data, 316, 20);
            country = Database.GetStringFromByteArrayStartingFromOffset(data, 336, 50);
            contact1_name = Database.GetStringFromByteArrayStartingFromOffset(data, 386, 50);
            contact1_phone = Database.GetStringFromByteArrayStartingFromOffset(data, 436, 50);
            contact1_fax = Database.GetStringFromByteArrayStartingFromOffset(data, 486, 50);
            contact2_name = Database.GetStringFromByteArrayStartingFromOffset(data, 536, 50);
            contact2_phone = Database.GetStringFromByteArrayStartingFromOffset(data, 586, 50);
            contact2_fax = Database.GetStringFromByteArrayStartingFromOffset(data, 636, 50);
            // Must be read while this record is still current, which Export ensures by
            // constructing the SITE before calling d_recnext.
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
        }
    }

    /// <summary>
    /// Holder for description records of type 1, each a single 50-byte text field; no notes are
    /// loaded for these.
    /// </summary>
    public class SITE_DESCRIPTIONS
    {
        public const short RecType = 1;
        const int recordLength = 50;

        public static List<SITE_DESCRIPTION> descriptions = new List<SITE_DESCRIPTION>();

        /// <summary>
        /// Same walk as SITES.Export but without a notes pass; returns the list count, which stays
        /// as it was when there are no records.
        /// </summary>
        public static int Export(Database db)
        {
            int nextIndex = 1;
            short res = Database.d_recfrst(SITE_DESCRIPTIONS.RecType, db.DbHandle);

            while (res == 0)
            {
                byte[] data = new byte[recordLength];
                Database.d_recread(SITE_DESCRIPTIONS.RecType, ref data[0], db.DbHandle);

                SITE_DESCRIPTION description = new SITE_DESCRIPTION(db, data, nextIndex++);
                descriptions.Add(description);

                res = Database.d_recnext(db.DbHandle);
            }

            return descriptions.Count;
        }
    }

    public class SITE_DESCRIPTION
    {
        public DB_ADDR recAddr;
        public int ID;
        public string description = string.Empty;

        public SITE_DESCRIPTION(Database db, byte[] data, int id)
        {
            // The whole 50-byte record is the description text.
            description = Database.GetStringFromByteArrayStartingFromOffset(data, 0, 50);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }
    }

    /// <summary>
    /// Holder for facility entries of type 2, each a 50-byte facility name followed by a 50-byte
    /// database path, 100 bytes in total.
    /// </summary>
    public class SITE_FACILITIES
    {
        public const short RecType = 2;
        const int recordLength = 100;

        public static List<SITE_FACILITY> facilities = new List<SITE_FACILITY>();

        /// <summary>
        /// Returns the list count; unlike SITES, there is no notes pass for this type.
        /// </summary>
        public static int Export(Database db)
        {
            int nextIndex = 1;
            short res = Database.d_recfrst(SITE_FACILITIES.RecType, db.DbHandle);

            while (res == 0)
            {
                byte[] data = new byte[recordLength];
                Database.d_recread(SITE_FACILITIES.RecType, ref data[0], db.DbHandle);

                SITE_FACILITY facility = new SITE_FACILITY(db, data, nextIndex++);
                facilities.Add(facility);

                res = Database.d_recnext(db.DbHandle);
            }

            return facilities.Count;
        }
    }

    public class SITE_FACILITY
    {
        public string facility_name;
        public string database_path;
        public DB_ADDR recAddr;
        public int ID;

        public SITE_FACILITY(Database db, byte[] data, int id)
        {
            facility_name = Database.GetStringFromByteArrayStartingFromOffset(data, 0, 50);
            // Second half of the 100-byte record, bytes 50–99.
            database_path = Database.GetStringFromByteArrayStartingFromOffset(data, 50, 50);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }
    }

    /// <summary>
    /// Holder for user records of type 3, loaded with the same walk as SITES and followed by a
    /// notes pass.
    /// </summary>
    public class SITE_USERS
    {
        public const short RecType = 3;
        /// <summary>
        /// 191 is the offset of the last permission byte, 190, plus one.
        /// </summary>
        const int recordLength = 191;

        public static List<SITE_USER> users = new List<SITE_USER>();

        public static int Export(Database db)
        {
            int nextIndex = 1;
            short res = Database.d_recfrst(SITE_USERS.RecType, db.DbHandle);

            while (res == 0)
            {
                byte[] data = new byte[recordLength];
                Database.d_recread(SITE_USERS.RecType, ref data[0], db.DbHandle);

                SITE_USER user = new SITE_USER(db, data, nextIndex++);
                users.Add(user);

                res = Database.d_recnext(db.DbHandle);
            }

            // As in SITES, notes come from each user's saved recAddr once the walk has finished.
            foreach (SITE_USER user in users)
            {
                user.notes = Database.GetRecordNotes(user.recAddr, db);
            }

            return users.Count;
        }
    }

    /// <summary>
    /// Decoded user record: two 32-bit values, two 6-byte addresses, two 50-byte text fields and a
    /// 16-bit value. These are followed by 69 single-byte permission fields at offsets 122 through
    /// 190.
    /// </summary>
    public class SITE_USER
    {
        public uint user_privileges;
        public uint tool_use;
        public DB_ADDR description_dba;
        public DB_ADDR current_facility_dba;
        public string user_login;
        public string user_password;
        public Int16 use_color;
        public Byte PERMIT_BUILDING;
        public Byte PERMIT_CABINET;
        public Byte PERMIT_CORE;
        public Byte PERMIT_COREMARK;
        public Byte PERMIT_DEPT;
        public Byte PERMIT_DISPLACED;
        public Byte PERMIT_DOOR;
        public Byte PERMIT_EMPLOYEE;
        public Byte PERMIT_FACILITY;
        public Byte PERMIT_HOOK;
        public Byte PERMIT_KEY_CARD;
        public Byte PERMIT_KEYMARK;
        public Byte PERMIT_KEYRING;
        public Byte PERMIT_LOCK;
        public Byte PERMIT_MASTERKEY;
        public Byte PERMIT_PRODUCT;
        public Byte PERMIT_REPORTS;
        public Byte PERMIT_SITE;
        public Byte PERMIT_UNASSIGNED;
        public Byte PERMIT_USER;
        public Byte PERMIT_SUPER_USER;
        public Byte PERMIT_VIEW_CODES;
        public Byte PERMIT_UPDATE;
        public Byte PERMIT_TRANSACTIONS;
        public Byte PERMIT_PIN_CALC;
        public Byte PERMIT_VIEW_MASTER_CODES;
        public Byte PERMIT_UPDATE_SOME;
        public Byte PERMIT_TRANSACTIONS_SOME;
        public Byte PERMIT_TRANS_RPT;
        public Byte PERMIT_UPDATE_BUILDING;
        public Byte PERMIT_UPDATE_CABINET;
        public Byte PERMIT_UPDATE_CORE;
        public Byte PERMIT_UPDATE_COREMARK;
        public Byte PERMIT_UPDATE_DEPT;
        public Byte PERMIT_UPDATE_DISPLACED;
        public Byte PERMIT_UPDATE_DOOR;
        public Byte PERMIT_UPDATE_EMPLOYEE;
        public Byte PERMIT_UPDATE_FACILITY;
        public Byte PERMIT_UPDATE_HOOK;
        public Byte PERMIT_UPDATE_KEY;
        public Byte PERMIT_UPDATE_KEYMARK;
        public Byte PERMIT_UPDATE_KEYRING;
        public Byte PERMIT_UPDATE_LOCK;
        public Byte PERMIT_UPDATE_MASTERKEY;
        public Byte PERMIT_UPDATE_PRODUCT;
        public Byte PERMIT_UPDATE_REPORTS;
        public Byte PERMIT_UPDATE_SITE;
        public Byte PERMIT_UPDATE_UNASSIGNED;
        public Byte PERMIT_UPDATE_USER;
        public Byte PERMIT_TRANS_BUILDING;
        public Byte PERMIT_TRANS_CABINET;
        public Byte PERMIT_TRANS_CORE;
        public Byte PERMIT_TRANS_COREMARK;
        public Byte PERMIT_TRANS_DEPT;
        public Byte PERMIT_TRANS_DISPLACED;
        public Byte PERMIT_TRANS_DOOR;
        public Byte PERMIT_TRANS_EMPLOYEE;
        public Byte PERMIT_TRANS_FACILITY;
        public Byte PERMIT_TRANS_HOOK;
        public Byte PERMIT_TRANS_KEY;
        public Byte PERMIT_TRANS_KEYMARK;
        public Byte PERMIT_TRANS_KEYRING;
        public Byte PERMIT_TRANS_LOCK;
        public Byte PERMIT_TRANS_MASTERKEY;
        public Byte PERMIT_TRANS_PRODUCT;
        public Byte PERMIT_TRANS_REPORTS;
        public Byte PERMIT_TRANS_SITE;
        public Byte PERMIT_TRANS_UNASSIGNED;
        public Byte PERMIT_TRANS_USER;
        public int ID;
        public List<string> notes = new List<string>();
        public DB_ADDR recAddr;

        public SITE_USER(Database db, byte[] data, int id)
        {
            ID = id;
            // BitConverter uses the machine's byte order, so these reads assume the stored
            // integers match it (little-endian on usual .NET platforms).
            user_privileges = BitConverter.ToUInt32(data, 0);
            tool_use = BitConverter.ToUInt32(data, 4);
            // Two 6-byte addresses back to back, at bytes 8–13 and 14–19.
            description_dba = new DB_ADDR(data, 8);
            current_facility_dba = new DB_ADDR(data, 14);
            user_login = Database.GetStringFromByteArrayStartingFromOffset(data, 20, 50);
            user_password = Database.GetStringFromByteArrayStartingFromOffset(data, 70, 50);
            // 16-bit value at bytes 120–121, directly after the password field ends at 119.
            use_color = BitConverter.ToInt16(data, 120);
            // Each permission is one raw byte copied as is, with no interpretation of its value.
            // The offsets rise by one in field order, from 122 for PERMIT_BUILDING to 190 for
            // PERMIT_TRANS_USER.
            PERMIT_BUILDING = data[122];
            PERMIT_CABINET = data[123];
            PERMIT_CORE = data[124];
            PERMIT_COREMARK = data[125];
            PERMIT_DEPT = data[126];
            PERMIT_DISPLACED = data[127];
            PERMIT_DOOR = data[128];
            PERMIT_EMPLOYEE = data[129];
            PERMIT_FACILITY = data[130];
            PERMIT_HOOK = data[131];
            PERMIT_KEY_CARD = data[132];
            PERMIT_KEYMARK = data[133];
            PERMIT_KEYRING = data[134];
            PERMIT_LOCK = data[135];
            PERMIT_MASTERKEY = data[136];
            PERMIT_PRODUCT = data[137];
            PERMIT_REPORTS = data[138];
            PERMIT_SITE = data[139];
            PERMIT_UNASSIGNED = data[140];
            PERMIT_USER = data[141];
            PERMIT_SUPER_USER = data[142];
            PERMIT_VIEW_CODES = data[143];
            PERMIT_UPDATE = data[144];
            PERMIT_TRANSACTIONS = data[145];
            PERMIT_PIN_CALC = data[146];
            PERMIT_VIEW_MASTER_CODES = data[147];
            PERMIT_UPDATE_SOME = data[148];
            PERMIT_TRANSACTIONS_SOME = data[149];
            PERMIT_TRANS_RPT = data[150];
            PERMIT_UPDATE_BUILDING = data[151];
            PERMIT_UPDATE_CABINET = data[152];
            PERMIT_UPDATE_CORE = data[153];
            PERMIT_UPDATE_COREMARK = data[154];
            PERMIT_UPDATE_DEPT = data[155];
            PERMIT_UPDATE_DISPLACED = data[156];
            PERMIT_UPDATE_DOOR = data[157];
            PERMIT_UPDATE_EMPLOYEE = data[158];
            PERMIT_UPDATE_FACILITY = data[159];
            PERMIT_UPDATE_HOOK = data[160];
            PERMIT_UPDATE_KEY = data[161];
            PERMIT_UPDATE_KEYMARK = data[162];
            PERMIT_UPDATE_KEYRING = data[163];
            PERMIT_UPDATE_LOCK = data[164];
            PERMIT_UPDATE_MASTERKEY = data[165];
            PERMIT_UPDATE_PRODUCT = data[166];
            PERMIT_UPDATE_REPORTS = data[167];
            PERMIT_UPDATE_SITE = data[168];
            PERMIT_UPDATE_UNASSIGNED = data[169];
            PERMIT_UPDATE_USER = data[170];
            PERMIT_TRANS_BUILDING = data[171];
            PERMIT_TRANS_CABINET = data[172];
            PERMIT_TRANS_CORE = data[173];
            PERMIT_TRANS_COREMARK = data[174];
            PERMIT_TRANS_DEPT = data[175];
            PERMIT_TRANS_DISPLACED = data[176];
            PERMIT_TRANS_DOOR = data[177];
            PERMIT_TRANS_EMPLOYEE = data[178];
            PERMIT_TRANS_FACILITY = data[179];
            PERMIT_TRANS_HOOK = data[180];
            PERMIT_TRANS_KEY = data[181];
            PERMIT_TRANS_KEYMARK = data[182];
            PERMIT_TRANS_KEYRING = data[183];
            PERMIT_TRANS_LOCK = data[184];
            PERMIT_TRANS_MASTERKEY = data[185];
            PERMIT_TRANS_PRODUCT = data[186];
            PERMIT_TRANS_REPORTS = data[187];
            PERMIT_TRANS_SITE = data[188];
            PERMIT_TRANS_UNASSIGNED = data[189];
            PERMIT_TRANS_USER = data[190];
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
        }
    }

    /// <summary>
    /// Holder for report records of type 4, 54 bytes each, loaded without a notes pass.
    /// </summary>
    public class REPORTS
    {
        public const short RecType = 4;
        const int recordLength = 54;

        public static List<REPORT> reports = new List<REPORT>();

        public static int Export(Database db)
        {
            int nextIndex = 1;
            short res = Database.d_recfrst(REPORTS.RecType, db.DbHandle);

            while (res == 0)
            {
                byte[] data = new byte[recordLength];
                Database.d_recread(REPORTS.RecType, ref data[0], db.DbHandle);

                REPORT report = new REPORT(db, data, nextIndex++);
                reports.Add(report);

                res = Database.d_recnext(db.DbHandle);
            }

            return reports.Count;
        }
    }

    /// <summary>
    /// Decoded report: a 4-byte signed category at offset 0 followed by a 50-byte name at bytes
    /// 4–53.
    /// </summary>
    public class REPORT
    {
        public int report_category;
        public string report_name;
        public DB_ADDR recAddr;
        public int ID;

        public REPORT(Database db, byte[] data, int id)
        {
            report_category = BitConverter.ToInt32(data, 0);
            report_name = Database.GetStringFromByteArrayStartingFromOffset(data, 4, 50);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }
    }
}
