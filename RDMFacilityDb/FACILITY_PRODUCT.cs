using RDMServices;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RDMFacilityDb
{
    /// <summary>
    /// Loads all facility product records (type 20), with their notes, and resolves a product name
    /// by address.
    /// </summary>
    public class FACILITY_PRODUCTS
    {
        public const Int16 RecType = 20;                    // Record type of Facility Product
        public const Int16 FacilityProductSize = 26;                     // Record size (bytes) of Facility Product 
        public static List<FACILITY_PRODUCT> facility_products = new List<FACILITY_PRODUCT>();    // Collection of all Facility Product records

        public static int Export(Database db)      // Uses d_recfrst and d_recnext to extract all the Facility Product (FACILITY_PRODUCT.DAT) records into a collection.  Returns collection count.
        {
            facility_products.Clear();     // Reset the collection
            int id = 1;

            // Any status other than SUCCESS ends the scan. The d_recread result is not checked
            // here.
            for (Int16 status = Database.d_recfrst(RecType, db.DbHandle); status == Status.SUCCESS; status = Database.d_recnext(db.DbHandle))
            {
                byte[] byteArray = new byte[FacilityProductSize];  // data record byte array
                Database.d_recread(RecType, ref byteArray[0], db.DbHandle);

                FACILITY_PRODUCT facility_product = new FACILITY_PRODUCT(db, byteArray, id++);

                facility_products.Add(facility_product);
            }
            // Notes are loaded after the scan, one call per row, using the recAddr saved while
            // that row was current.
            foreach (FACILITY_PRODUCT facility_product in facility_products)
            {
                facility_product.notes = Database.GetRecordNotes(facility_product.recAddr, db);
            }

            return facility_products.Count;
        }

        /// <summary>
        /// Returns the bytes before the first zero, up to 26. Bytes 88, 89, 0 give "XY".
        /// </summary>
        public static string GetString(byte[] data)
        {
            List<char> chars = new List<char>();

            for (int i = 0; i < FacilityProductSize; i++)
            {
                if (data[i] == 0)
                {
                    break;
                }
                else
                {
                    chars.Add(Convert.ToChar(data[i]));
                }
            }

            return new string(chars.ToArray());
        }
        /// <summary>
        /// Gets the facility product name
        /// </summary>
        /// <param name="db"></param>
        /// <param name="address"></param>
        public static string GetFacilityProductByAddress(Database db, DB_ADDR address)
        {
            string facilityProduct = string.Empty;

            // Convert to an address structure
            Address addr = address.GetAddressStruc();

            // Convert to unmanaged memory
            IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(addr));
            // The memory is newly allocated, so nothing old needs releasing.
            Marshal.StructureToPtr(addr, pointer, false);

            // Check if address is valid
            Int16 result = Database.d_crset(pointer, db.DbHandle);

            if (result == Status.SUCCESS)
            {
                byte[] byteArray = new byte[FacilityProductSize];  // data record byte array
                Int16 r = Database.d_recread(RecType, ref byteArray[0], db.DbHandle);
                if (r == Status.SUCCESS)
                {
                    facilityProduct = GetString(byteArray);
                }
            }

            // Released regardless of the lookup result.
            Marshal.FreeHGlobal(pointer);

            return facilityProduct;
        }
    }
    public class FACILITY_PRODUCT
    {
        public DB_ADDR recAddr;     // Database record address
        public int ID;              // Running ID, not from database
        public string? product_name = string.Empty;
        public List<string>? notes = new List<string>();
        public FACILITY_PRODUCT(Database db, byte[] data, int id)
        {
            // Takes all 26 bytes starting at offset 0.
            product_name = Database.GetStringFromByteArrayStartingFromOffset(data, 0, FACILITY_PRODUCTS.FacilityProductSize);
            recAddr = Database.GetDatabaseAddressOfCurrentRecord(db.DbHandle);
            ID = id;
          }
    }
}
