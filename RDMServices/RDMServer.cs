using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace RDMServices
{
    /// <summary>
    /// Class to encapsulate the services/structure necessary to provide
    /// for a single ReaderLink database server instance in a .NET application.
    /// </summary>
    public static class RDMServer
    {
        //an identifier that we use for all of the database calls.
        private static ushort _hSess = 0;

        //This code allows us to make native calls to the Cadm32.DLL ReaderLink code which
        //provides an instance of the database server. It 
        // allows us to treat the .dll code as it were some more C# code.

        // The ReaderLink function definitions are from the developer's guide.
        //the login and logout functions only have to be used (we only need 1 per application run) if we
        //are not using any other passthrough C# functionality.

        [DllImport("Cadm32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern short s_login(string ConnName, string userName, string userPW, ref ushort hSess);

        [DllImport("Cadm32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern short s_logout(ushort hSess);

        [DllImport("Cadm32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern short s_showDbs(short pos, uint nelems, ref byte buf, uint buflen, ref uint actualelem, ushort hSess);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_close(ushort hSess);

        [DllImport("Crdm32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short d_iclose(uint dbHndl);

        //Using a dictionary of databases.  This allows us to put one of each
        //facility database in here and then access the open databases by just using the
        //db string name.
        private static Dictionary<string, Database> _databases = new Dictionary<string, Database>();

        //Login access to the database server.
        public static short LoginRDMServer()
        {
            //Login to the database server.
            short ret = s_login("rdmserver", "admin", "YOUR_PASSWORD", ref _hSess);
            // A failed login throws instead of returning its code, so this method only ever
            // returns 0 to its caller.
            if (ret != 0)
            {
                throw new System.Exception("Call to s_login failed for rdmserver. Return code: " + ret);
            }

            return ret;

        }//end method LoginRDMServer

        //Logout of database server with pass through auth.
        public static short LogoutRDMServer()
        {
            //Logout of site database
            short ret = s_logout(_hSess);
            // Zero is what DbSession reads as logged out, so the next read of DbSession logs in
            // again; the handle is cleared whatever s_logout returns.
            _hSess = 0;
            return ret;

        }//end method LogoutRDMServer

        //Opens database instances of site, product and facility.
        public static void OpenDatabases()
        {
            //Open standard databases -- these should be open in most cases.
            _databases.Add(Database.DBType.SITE.ToString(), new Database(Database.DBType.SITE));
            // Dictionary.Add throws on a key already present, so a second call without
            // CloseAllDatabases fails, and the types added before the throw stay in the
            // dictionary.
            _databases.Add(Database.DBType.PRODUCT.ToString(), new Database(Database.DBType.PRODUCT));
            _databases.Add(Database.DBType.FACILITY.ToString(), new Database(Database.DBType.FACILITY));

        }//end method RDMServices.OpenDatabases

        //Opens a specific dbtype.
        public static Database OpenDatabase(Database.DBType dbType)
        {
            Database newDB = new Database(dbType);
            // Keyed by the enum name, such as "SITE", which is the string GetDb needs; opening a
            // type that is already open throws.
            _databases.Add(dbType.ToString(), newDB);

            return newDB;
        }//end OpenDatabase

        /// <summary>
        /// Opens the database based on name for RDM, which takes the form of KSNET_agencyname_facilityname.
        /// </summary>
        /// <param name="dbName"></param>
        /// <returns></returns>
        public static Database OpenDatabase(string dbName)
        {
            Database newDB = new Database(dbName);
            // Keyed by dbName exactly as given, and GetDb matches it case-sensitively; a name
            // already open throws.
            _databases.Add(dbName, newDB);

            return newDB;
        }//end OpenDatabase

        //Opens a specific dbtype that's not SITE, PRODUCT, or FACILITY.
        public static Database OpenDatabase(string dbName, Database.DBType dbType)
        {
            Database newDB = new Database(dbName);
            // Keyed by the name rather than the type, so several databases of one type can be open
            // together.
            newDB.DatabaseType = dbType;
            _databases.Add(dbName, newDB);

            return newDB;
        }//end OpenDatabase

        //Close an individual database/file by closing its database handle.
        public static short CloseDatabase(Database db)
        {
            //Drop it from the open databases so that it can be opened again.
            _databases.Remove(_databases.FirstOrDefault(d => d.Value == db).Key ?? string.Empty);
            // A db not in the dictionary gives a default pair with a null key, and the ?? keeps
            // Remove from throwing on null. The native handle is closed either way.
            return d_iclose(db.DbHandle);
        }//end CloseDatabase

        //Close database instance and are no longer using it.
        public static void CloseAllDatabases()
        {
            // The status of d_close is dropped and the dictionary is emptied even on failure.
            // _hSess is kept, so the session stays logged in.
            d_close(_hSess);
            _databases.Clear();
        }//end CloseDatabases

        //Public method to retrieve a database object instance based on the string name for the database.
        public static Database GetDb(string databaseName)
        {
            Database ret = null;

            try
            {
                // A missing or null name throws here and the catch turns that into null, so
                // callers must test the result.
                ret = _databases[databaseName];
            }
            catch
            {
                //do nothing.
            }

            return ret;
        }//end method GetDb

        /// <summary>
        /// This logs us in if we are not already logged in and hands back the session handle. 
        /// </summary>
        public static ushort DbSession
        {
            get
            {
                //Used to keep logging into the database when we get valid
                //db session to use the database.
                if (_hSess == 0)
                {
                    // A failed login throws out of this getter. If a login left the handle at 0,
                    // every read would try to log in again.
                    LoginRDMServer();
                }

                return _hSess;
            }
        }//end DbSession

        /// <summary>
        /// Used to show all open databases.  This tucks anything 
        /// opened with pass through auth within the rdmserver instance
        /// in with the databases.  We need to be able to filter out the stuff
        /// we don't want.
        /// </summary>
        /// <returns></returns>
        private static List<string> ShowDbs()
        {
            //These are here and set per ReaderLink guidance.  It is a really old
            //school thing to mimic the C type in a very explicit way.  But 
            //they have to be like this.
            byte[] zeroElement = new byte[5000];

            //ReaderLink uses a 32 bit unsigned integer -- we use a C# uint to mimic this behavior because both are the
            //equivalent of an unsigned long int in C/C++. No number we will pass in here will be negative.              
            uint actualdbs = 0;

            //This call fetches the available databases.
            RDMServices.RDMServer.s_showDbs(0, 100, ref zeroElement[0], 5000, ref actualdbs, DbSession);

            // Passing zeroElement[0] by ref gives the native call the start of the array to fill,
            // so the 5000 passed as buflen must match the array length. The status of s_showDbs is
            // not checked, so a failed call still reaches here with whatever count actualdbs
            // holds.
            return RDMServices.Database.GetStringsFromByteArray(zeroElement, (Int32)actualdbs);

        }//end ShowDbs

        /// <summary>
        /// Used to get the list of databases loaded in the ReaderLink database server.  It shaves off
        /// The databases always in the list:
        /// 
        /// ksnet_site
        /// ksnet_product
        /// ksnet_facility
        /// syscat
        /// 
        /// and presents the list of databases of the form KSNET_"other word".  This is what's available
        /// from the table with facility_to_agency data in it.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLoadedFacilityDbs()
        {
            //Get the straight up list of the open databases with the d_showdbs call
            List<string> returnList = new List<string>();

            var cleanlist = ShowDbs();

            foreach (string word in cleanlist)
            {
                // Names are compared lowercased, so KSNET_SITE is dropped as well. Any other name
                // is kept, with or without the KSNET_ prefix.
                if (!word.ToLower().Equals("syscat") && //This removes syscat
                    !word.ToLower().Equals("ksnet_site") && //This removes ksnet_site
                    !word.ToLower().Equals("ksnet_product") && //This removes ksnet_product
                    !word.ToLower().Equals("ksnet_facility")) //This removes ksnet_facility
                {
                    returnList.Add(word);
                }//end if                    
            }//end foreach

            return returnList;

        }//end method GetLoadedFacilityDbs

    }//end class

    /// <summary>
    /// A simple struct to use in the database calls.
    /// </summary>
    public struct Address
    {
        public ushort file;
        public ushort slothi;
        public ushort slotlo;
        public UInt32 RecId;
    }
}
