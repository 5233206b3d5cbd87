/*
 * Reads manufacturer, product and product-description records from an RDM database through native
 * calls and turns each fixed-length byte buffer into an object. Each Export walks one record type
 * with d_recfrst and d_recnext, reading the current record into a buffer sized to that type's
 * layout. Each object is built while its record is still current, so it can capture that record's
 * database address. IDs are numbered from 1 in read order. The objects are added to static lists
 * that Export does not clear.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using RDMServices;

namespace RDMProductDb
{
    public class MANUFACTURERS
    {
        public const short RecType = 1;
        const int recordLength = 21;

        public static List<MANUFACTURER> manufacturers = new List<MANUFACTURER>();

        /// <summary>
        /// The scan continues while the last call returned 0. The return value is the list's total
        /// count, which includes any entries already in the list.
        /// </summary>
        public static int Export(Database db)
        {
            int nextIndex = 1;

            short res = Database.d_recfrst(MANUFACTURERS.RecType, db.DbHandle);
            while (res == 0)
            {
                byte[] data = new byte[recordLength];
                Database.d_recread(MANUFACTURERS.RecType, ref data[0], db.DbHandle);

                MANUFACTURER manufacturer = new MANUFACTURER(db, data, nextIndex++);
                manufacturers.Add(manufacturer);

                res = Database.d_recnext(db.DbHandle);
            }

            return manufacturers.Count;
        }
    }

    public class MANUFACTURER
    {
        public string manufacturer;
        public DB_ADDR recAddr;
        public int ID;

        /// <summary>
        /// Must run while the record being decoded is current, because recAddr is taken from the
        /// current-record position rather than from the data buffer.
        /// </summary>
        public MANUFACTURER(Database db, byte[] data, int id)
        {
            manufacturer = Database.GetStringFromByteArrayStartingFromOffset(data, 0, 21);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }
    }


    public class PRODUCTS
    {
        public const short RecType = 0;
        const int recordLength = 44;
        public static List<PRODUCT> products = new List<PRODUCT>();

        /// <summary>
        /// Notes are fetched in a second pass after the walk, so note lookups are not mixed into
        /// the d_recnext sequence that depends on the current position.
        /// </summary>
        public static int Export(Database db)
        {
            int nextIndex = 1;
            short res = Database.d_recfrst(PRODUCTS.RecType, db.DbHandle);

            while (res == 0)
            {
                byte[] data = new byte[recordLength];
                Database.d_recread(PRODUCTS.RecType, ref data[0], db.DbHandle);

                PRODUCT product = new PRODUCT(db, data, nextIndex);
                products.Add(product);
                res = Database.d_recnext(db.DbHandle);
                nextIndex++;
            }

            foreach (PRODUCT product in products)
            {
                product.notes = Database.GetRecordNotes(product.recAddr, db);
            }

            return products.Count;
        }
    }

    public class PRODUCT
    {
        public DB_ADDR manufacturer_dba;
        public DB_ADDR description_dba;
        public int num_cores;
        public string product_name;
        public Int16 product_type_ix;
        public int ID;
        public List<string> notes = new List<string>();
        public DB_ADDR recAddr;


        /// <summary>
        /// Layout of the 44-byte buffer: bytes 0–5 hold the manufacturer address, 6–11 the
        /// description address, 12–15 an Int32 core count, 16–41 the 26-byte name (42 − 16) and
        /// 42–43 an Int16 type index.
        /// </summary>
        public PRODUCT(Database db, byte[] data, int id)
        {
            ID = id;
            manufacturer_dba = new DB_ADDR(data, 0);
            description_dba = new DB_ADDR(data, 6);
            num_cores = BitConverter.ToInt32(data, 12);
            product_name = Database.GetStringFromByteArrayStartingFromOffset(data, 16, 42 - 16);
            product_type_ix = BitConverter.ToInt16(data, 42);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
        }
    }

    public class PRODUCT_DESCRIPTIONS
    {
        public const short RecType = 2;
        public const short ProductDescriptionSize = 31;

        public static List<PRODUCT_DESCRIPTION> descriptions = new List<PRODUCT_DESCRIPTION>();

        public static int Export(Database db)
        {
            int nextIndex = 1;
            short res = Database.d_recfrst(PRODUCT_DESCRIPTIONS.RecType, db.DbHandle);

            while (res == 0)
            {
                byte[] data = new byte[ProductDescriptionSize];
                Database.d_recread(PRODUCT_DESCRIPTIONS.RecType, ref data[0], db.DbHandle);

                PRODUCT_DESCRIPTION description = new PRODUCT_DESCRIPTION(db, data, nextIndex++);
                descriptions.Add(description);

                res = Database.d_recnext(db.DbHandle);
            }

            return descriptions.Count;
        }

        /// <summary>
        /// Each byte becomes the char with the same code and reading stops at the first zero byte,
        /// so bytes 'A','B',0,… give "AB". The result has at most 31 characters.
        /// </summary>
        public static string GetDescription(byte[] data)
        {
            List<char> chars = new List<char>();

            for (int i = 0; i < ProductDescriptionSize; i++)
            {
                if (data[i] <= 0)
                    break;
                chars.Add(Convert.ToChar(data[i]));
            }

            return new String(chars.ToArray());
        }

        /// <summary>
        /// Returns an empty string if either making the address current or reading the record
        /// fails, so callers cannot tell a failed lookup from an empty description.
        /// </summary>
        public static string GetProductDescriptionByAddress(Database db, DB_ADDR address)
        {
            string description = string.Empty;

            Address helperAddr = address.GetAddressStruc();

            // d_crset takes a pointer, so the address struct is copied into unmanaged memory that
            // is freed after both the success and failure paths.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf<Address>(helperAddr));
            Marshal.StructureToPtr(helperAddr, ptr, false);

            // Try get model description
            if (Database.d_crset(ptr, db.DbHandle) == (short)d_applic.d_rcok)
            {
                byte[] data = new byte[ProductDescriptionSize];
                if (Database.d_recread(PRODUCT_DESCRIPTIONS.RecType, ref data[0], db.DbHandle) == (short)d_applic.d_rcok)
                {
                    description = GetDescription(data);
                }
            }
            Marshal.FreeHGlobal(ptr);

            return description;
        }
    }

    public class PRODUCT_DESCRIPTION
    {
        public DB_ADDR recAddr;
        public int ID;
        public string description = string.Empty;

        /// <summary>
        /// Reads all 31 bytes as the description and, like the other constructors, takes recAddr
        /// from the record that is current when it runs.
        /// </summary>
        public PRODUCT_DESCRIPTION(Database db, byte[] data, int id)
        {
            description = Database.GetStringFromByteArrayStartingFromOffset(data, 0, PRODUCT_DESCRIPTIONS.ProductDescriptionSize);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
        }
    }
}
