using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace RDMServices
{
    /// <summary>
    /// Class to encapsulate the fetching of records from a specific Database.
    /// It provides wrapper functions for all the relevant ReaderLink low level Database calls
    /// and properties and simplifies the fetching of records greatly for the developer.
    /// </summary>
    public class Database
    {
        //The db_handle. It is a 32 bit unsigned integer. uint is the equivalent to a ulong in C++ code. 
        //Since it will never be negative, we are using the C# uint.
        private uint _dbHandle;

        //This code allows us to make native calls to the Crdm32.DLL ReaderLink code. It 
        // allows us to treat the .dll code as it were some more C# code.

        // The ReaderLink function definitions are from the developer's guide.

        #region "Native function Definitions"

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_iopen(string dbname, string openmode, ushort hSess, ref uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_close(ushort hSess);

        /// <summary>
        /// Returns 0 when a record exists. Every Export loop ends on the first non-zero status.
        /// </summary>
        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_recfrst(short recType, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_recnext(uint db);

        /// <summary>
        /// The first array element is passed by ref and the native side writes the whole record
        /// from there. Because no length is passed, the array must be at least the record size.
        /// </summary>
        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_recread(short recType, ref byte zeroElement, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_rtlock(short recType, string ltype, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_rtfree(short recType, uint db);

        /// <summary>
        /// Takes a pointer to an Address in unmanaged memory. Callers allocate it and free it after
        /// the call returns.
        /// </summary>
        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_crset(System.IntPtr ptr, uint db);

        /// <summary>
        /// Writes a 6-byte address into the array starting at zeroElement.
        /// </summary>
        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_crget(ref byte zeroElement, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_keyfind(int field, ref Address addr, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_setor(short nset, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_findnm(short nset, uint db);

        /// <summary>
        /// Writes the field into the array with no length passed, so the buffer must hold the
        /// largest value the field can have.
        /// </summary>
        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_crread(int field, ref byte zeroElement, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_crlock(string ltype, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_crfree(uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_crslock(short set, string ltype, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_cslock(short set, string ltype, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_csfree(short set, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_blobread(long field, ref byte zeroElement, long lenOfBufferProvided, ref long sizeOfBufferFilled, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_ismember(short set, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_setmr(short set, uint db);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_findco(short nset, uint db);

        #endregion

        // The name of the database this instance of the database class is assigned to.
        // Will be one of the following: "KSNET_SITE", "KSNET_PRODUCT" or "KSNET_FACILITY".
        private string databaseName = String.Empty;

        /// <summary>
        /// Enum to map the different database types and their integer values in case we 
        /// want to invoke programmatically pass the database types around instead of just 
        /// checking the name.  This does not appear to happen very ofter, but it is available
        /// if need be.
        /// </summary>
        public enum DBType
        {
            //d_iopen typically accepts what are known as iapi file names, one of the 
            //file names being "KSNET_SITE",  "KSNET_PRODUCT" and "KSNET_FACILITY".
            //When we call d_iopen we need to convert the enum
            //into a string for the call to d_iopen to work properly. 
            SITE = 0,
            PRODUCT = 1,
            FACILITY = 2,
            /// <summary>
            /// NONE is 3. The string constructor leaves it in place when the name has no recognised
            /// suffix.
            /// </summary>
            NONE
        };

        /// <summary>
        /// The DBType for this instance of the Database class instance. In this case,
        /// 0 = SITE, 1 = PRODUCT and 2 = FACILITY.
        /// </summary>
        public Database.DBType DatabaseType = Database.DBType.NONE;

        /// <summary>
        /// Construstor for "KSNET_SITE", "KSNET_PRODUCT" and "KSNET_FACILITY".
        /// </summary>
        /// <param name="dbType"></param>
        /// <exception cref="System.Exception"></exception>
        public Database(Database.DBType dbType)
        {
            // For example, DBType.FACILITY gives "ksnet_facility".
            this.databaseName = "ksnet_" + dbType.ToString().ToLower();
            DatabaseType = dbType;

            //Here we are calling the low level ReaderLink call via d_iopen to create 
            //an instance of the database.
            //
            //the openMode parameter "x" is the only mode supported currently
            //where means exclusive access for multi user databases.
            //this value is not used for RDM databases.
            short ret = d_iopen(databaseName, "x", RDMServer.DbSession, ref this._dbHandle);
            // Any non-zero status aborts construction, so no instance exists without an open
            // attempt.
            if (ret != 0)
            {
                throw new System.Exception("Call to d_iopen failed for database " + databaseName + ".  Return code: " + ret);
            }
        }

        /// <summary>
        /// Used to open a particular database via d_iopen.  This allows us to open databases
        /// that have one off names, in this case, facility databases that take the form of
        /// "KSNET_agencyname_facilityname". 
        /// </summary>
        /// <param name="dbName"></param>
        /// <exception cref="System.Exception"></exception>
        public Database(string dbName)
        {
            //If the dbName is at least in the form of a standard facility database name
            //we will try to run it. Other cases, we just go straight to a return.
            if (dbName.LastIndexOf('_') > -1)
            {
                // The stored name is lower-cased, but d_iopen below receives dbName exactly as
                // passed. A name with no '_' opens nothing here, leaving databaseName empty and
                // the handle 0.
                this.databaseName = dbName.ToLower();

                // The text after the last '_' is matched case-insensitively; for example,
                // "KSNET_A_B_Facility" gives FACILITY. Any other suffix leaves DatabaseType as
                // NONE.
                string dbLocationType = dbName.Substring(dbName.LastIndexOf('_') + 1).ToLower();

                switch (dbLocationType)
                {
                    case "site":
                        DatabaseType = Database.DBType.SITE;
                        break;
                    case "product":
                        DatabaseType = Database.DBType.PRODUCT;
                        break;
                    case "facility":
                        DatabaseType = Database.DBType.FACILITY;
                        break;
                    default:
                        break;
                }

                //Here we are calling the low level ReaderLink call via d_iopen to create 
                //an instance of the database.
                //the openMode parameter "x" is the only mode supported currently
                //where means exclusive access for multi user databases.
                //this value is not used for RDM databases.
                short ret = d_iopen(dbName, "x", RDMServer.DbSession, ref this._dbHandle);
                if (ret != 0)
                {
                    throw new System.Exception("Call to d_iopen failed for database " + dbName + ".  Return code: " + ret);
                }
            }//end if
        }//end constructor

        /// <summary>
        /// From d_iopen (we need this parameter for the vast majority of database calls).
        /// </summary>
        public uint DbHandle
        {
            get
            {
                //We do this as sort of a lazy loading form where if we instantiate a Database
                //and we don't know the DbHandle yet, we will go ahead and retrieve it via 
                //the call to d_iopen.  If we already have it, we just hand it back.
                if (this._dbHandle == 0)
                {
                    // A handle of 0 counts as not yet opened. Each access retries d_iopen until it
                    // succeeds, and throws whenever it fails.
                    short ret = d_iopen(databaseName, "x", RDMServer.DbSession, ref this._dbHandle);
                    if (ret != 0)
                    {
                        throw new System.Exception("Call to d_iopen failed for database " + databaseName + ".  Return code: " + ret);
                    }
                }

                return this._dbHandle;
            }
        }//end property DbHandle

        /// <summary>
        /// This gets 1 string from a byte array starting from an offset within the byte array and using
        /// the maxwidth parameter to control the number of characters to convert to a string.  This function
        /// needs to be used with delimited strings.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="maxWidth"></param>
        /// <returns></returns>
        public static string GetStringFromByteArrayStartingFromOffset(byte[] data, int offset, int maxWidth)
        {
            // Reads up to maxWidth bytes from offset and stops at the first zero byte. Each byte
            // maps straight to the char with that code, with no code page. For example,
            // 'A','B',0,'C' with width 4 gives "AB". Without an earlier zero, offset + maxWidth
            // must not exceed data.Length.
            List<char> fetchedLetters = new List<char>();

            //Run through the length of the string string that was passed it.
            for (int i = 0; i < maxWidth; i++)
            {
                //Stop when we hit a 0 length character that indicates the end of a string in the database.
                //ReaderLink works this way instead of using the actual string length like.NET does.
                if (data[i + offset] <= 0)
                {
                    // byte is unsigned, so this test only ever matches 0.
                    break;
                }

                fetchedLetters.Add(Convert.ToChar(data[i + offset]));
            }

            return new string(fetchedLetters.ToArray());

        }//end GetStringFromByteArrayStartingFromOffset

        /// <summary>
        /// This gets the number of strings indicated in the string array to fill and then bails.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="numberOfStringsToGet"></param>
        /// <returns></returns>
        public static List<string> GetStringsFromByteArray(byte[] data, int numberOfStringsToGet)
        {
            // Splits the array on zero bytes and skips empty runs. Text after the last zero is
            // dropped, so "A\0\0B\0C" asked for 3 strings gives "A" and "B".
            List<string> fetchedStrings = new List<string>();
            List<char> currentString = new List<char>();

            //Run through until we have filled the strings that were passed in to us.
            for (int ii = 0; ii < data.Length; ii++)
            {
                if (data[ii] <= 0)
                {
                    //If the byte is 0 length, we're done.
                    //Terminate the string.

                    if (currentString.Count > 0)
                    {
                        fetchedStrings.Add(new string(currentString.ToArray()));
                        currentString.Clear();
                    }

                    //If we have loaded the array we were looking to  load, bail.
                    if (fetchedStrings.Count == numberOfStringsToGet)
                    {
                        // The check only runs on a zero byte, so the last string collected is
                        // always one that was terminated.
                        break;
                    }

                }//end if
                else
                {
                    //build up the next string.
                    currentString.Add(Convert.ToChar(data[ii]));
                }
            }//end for

            return fetchedStrings;

        }//end GetStringsFromByteArray

        /// <summary>
        /// ReaderLink provides for a field that provides the word delimited name of the database 
        /// that the record was fetched from.  This provides that value. 
        /// </summary>
        public string DatabaseName
        {
            get { return this.databaseName; }
        }//end property DatabaseName

        /// <summary>
        /// Uses d_crget to get the current record's db addr from ReaderLink. 
        /// </summary>
        /// <param name="dbHandle"></param>
        /// <returns></returns>
        public static DB_ADDR GetDatabaseAddressOfCurrentRecord(uint dbHandle)
        {
            // Returns null when there is no current record or d_crget fails. Callers store it
            // unchecked as recAddr.
            DB_ADDR addb = null;
            byte[] zeroElement = new byte[6];

            if (d_crget(ref zeroElement[0], dbHandle) == 0)
            {
                addb = new DB_ADDR(zeroElement, 0);
            }

            return addb;
        }//end GetDatabaseAddressOfCurrentRecord 

        /// <summary>
        /// Used to fetch RDM facility "notes"  The records are of type :
        /// facility_notes, location_notes or structure_notes. Similar to GetOwnerObjectName.
        /// The approach is to get the location, structure or facility, detect the keyfield
        /// for the search of the facilit_note, location_note or structure_note, do the key find
        /// fetch the related location_note and read the field in.
        /// 
        /// For these fields, we actually need to read 1000 characters, so the 
        /// string that is passed in should be at least that high.
        /// </summary>
        /// <param name="dba"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static List<string> GetRecordNotes(DB_ADDR dba, Database db)
        {
            // dba must not be null, because its Address is taken before any database call. Returns
            // one string per note member, in set order, or an empty list when the key is not
            // found. With DatabaseType NONE, key, set and field all stay 0.
            short set = 0;
            int keyToSearch = 0;  //this is the field that we need to key off of from the f_/s_/L_ facility/structure/location.
            int fieldToRead = 0;
            List<string> noteList = new List<string>();

            //For these fields, we actually need to read 1000 characters, so the 
            //array that is passed in should be at least that long.
            byte[] buffer = new byte[1001];

            //Based on the type of database to use set values to make the right facility call.
            switch (db.DatabaseType)
            {
                case Database.DBType.SITE:
                    keyToSearch = 0x00088000;
                    set = 1;
                    fieldToRead = 0x00090000;
                    break;
                case Database.DBType.PRODUCT:
                    keyToSearch = 0x00048000;
                    set = 0;
                    fieldToRead = 0x00050000;
                    break;
                case Database.DBType.FACILITY:
                    keyToSearch = 0x001A8000;
                    set = 4;
                    fieldToRead = 0x001B0000;
                    break;
                default:
                    break;

            }//end switch

            //Got to get a lock on the database so that we don't lose our record
            //while searching.
            while (d_crlock("r", db.DbHandle) == 5)
            {
                //Lock is busy, try again.
            }

            //Need to convert the Address argument from the f/s/L facility/structure/location
            //into a type of Address in the following line of code.
            Address ddadd = dba.GetAddressStruc();

            // Finds the owner of the notes by its address. This makes the owner the current
            // record, which the set calls below depend on.
            short ret = d_keyfind(keyToSearch, ref ddadd, db.DbHandle);

            // The record lock is released right after the lookup, whether or not the key was
            // found.
            d_crfree(db.DbHandle);

            if (ret == 0)
            {

                // The set owner is set again after the set lock is held. Only that second call's
                // status decides whether members are read.
                d_setor(set, db.DbHandle);

                while (d_cslock(set, "r", db.DbHandle) == 5)
                {
                    // Set busy, try again.
                }

                //This fetches the notes records.
                if (d_setor(set, db.DbHandle) == 0)
                {

                    // Walks the members in set order until d_findnm returns non-zero at the end of
                    // the set.
                    while (d_findnm(set, db.DbHandle) == 0)
                    {
                        d_crlock("r", db.DbHandle);
                        if (d_crread(fieldToRead, ref buffer[0], db.DbHandle) == 0)
                        {
                            // At most 1000 characters per note. Only the exact Environment.NewLine
                            // sequence becomes "newline", so on Windows a bare "\n" is left as it
                            // is.
                            string note = GetStringFromByteArrayStartingFromOffset(buffer, 0, 1000).Replace(Environment.NewLine, "newline");
                            noteList.Add(note);
                        }
                        d_crfree(db.DbHandle);
                    }
                }
                // The set lock is released on every path where the key was found.
                d_csfree(set, db.DbHandle);
            }

            return noteList;

        }//end GetRecordNotes

        /// <summary>
        /// Used to get strings that represent the owner field 
        /// in a set.  Used to get things like agency and location names
        /// for facility creation.
        /// </summary>
        /// <param name="set"></param>
        /// <param name="fieldCodeOfFieldToFetch"></param>
        /// <returns></returns>
        public static string GetOwnerObjectName(short set, uint db, int fieldCodeOfFieldToFetch, int sizeOfStringToFetch)
        {
            // Reads one field of the owner of the current record in the given set. Returns empty
            // when the record is not a member or any step fails. On success the owner is left as
            // the current record.
            short ret = 0;
            // The buffer size doubles as the maximum string width. A value filling the whole
            // buffer has no terminator and is read in full.
            byte[] wrd = new byte[sizeOfStringToFetch];
            string returnString = string.Empty;

            do
            {
                ret = d_cslock(set, "r", db);
            }
            while (ret == 5);

            // The set lock is freed only when it was actually obtained.
            if (ret == 0)
            {
                if ((ret = d_ismember(set, db)) == 0)
                {
                    // d_setmr makes the current record the set's current member, so d_findco below
                    // reaches its owner.
                    ret = d_setmr(set, db);
                    if (ret == 0)
                    {
                        ret = d_findco(set, db);
                        if (ret == 0)
                        {
                            ret = d_crread(fieldCodeOfFieldToFetch, ref wrd[0], db);
                            if (ret == 0)
                            {
                                returnString = GetStringFromByteArrayStartingFromOffset(wrd, 0, sizeOfStringToFetch);
                            }
                        }
                    }
                }
                d_csfree(set, db);
            }

            return returnString;

        }//end GetOwnerObjectName

        /// <summary>
        /// used to get the DBADDR of an owner object.  Used in conjunction with GetRecordNotes.
        /// </summary>
        /// <param name="set"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static DB_ADDR GetOwnerObjectDbAddr(short set, uint db)
        {
            // Returns the owner's address, or the all-zero address if the current record is not a
            // member or any step fails. On success the owner becomes current, so callers must read
            // the member's own address first.
            short ret = 0;
            byte[] zerod = new byte[6];
            DB_ADDR ddadd = new DB_ADDR(zerod, 0);

            //We don't actually want to lock the record in the outer loop, we want to send the signal and
            //then loop until we hit the Item.  If not, try again.

            do
            {
                ret = d_cslock(set, "r", db);
            }
            while (ret == 5);

            if (ret == 0)
            {
                if ((ret = d_ismember(set, db)) == 0)
                {
                    ret = d_setmr(set, db);
                    if (ret == 0)
                    {
                        ret = d_findco(set, db);
                        if (ret == 0)
                        {
                            ret = d_crget(ref zerod[0], db);
                            if (ret == 0)
                            {
                                ddadd = new DB_ADDR(zerod, 0);
                            }
                        }
                    }
                }
                // The set lock is released on every path where it was granted.
                d_csfree(set, db);
            }

            return ddadd;

        }//end GetOwnerObjectDbAddr

        /// <summary>
        /// Converts a unix time number (seconds since 1970) from ReaderLink to a DateTime.
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns></returns>
        public static DateTime FromUnixTime(Int64 unixTime)
        {
            // 0 means no date and maps to MinValue, which has Kind Unspecified. Other values come
            // back with Kind Utc; for example, 86400 is one day after the epoch, and negative
            // values fall before it.
            if (unixTime == 0) return DateTime.MinValue;
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddSeconds(unixTime);
        }//end UnixTime
    }
}
