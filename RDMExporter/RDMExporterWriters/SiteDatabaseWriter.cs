/*
 * Exports the in-memory site tables, read from the static collections in RDMSiteDb, to six CSV
 * files in one folder: sites, facilities, users, site descriptions, site notes and reports.
 * WriteData opens each file in turn, writes a header row and then one row per record, and closes
 * it before starting the next, so the files are produced in that fixed order. Every row begins
 * with the record's RecId, and reference columns such as DescriptionID and CurrentFacilityID hold
 * the referenced RecId, written as an empty field when it is 0. Sites are walked twice, once for
 * their fields and again for their notes.
 */
using System;
using System.IO;
using CsvHelper;
using RDMSiteDb;

namespace RDMExporterWriters
{
	public static class SiteDatabaseWriter
	{
		#region Variables
		/// <summary>
		/// Shared by every CsvWriter the method creates and read as each file is opened; being
		/// public and static, callers can change it before WriteData, and the change then holds for
		/// all later exports from this class.
		/// </summary>
		public static System.Globalization.CultureInfo cultureToUse = System.Globalization.CultureInfo.CurrentCulture;
		#endregion

		/// <summary>
		/// The folder must exist beforehand, since File.CreateText does not create directories, and
		/// an existing file of the same name is overwritten. If one table throws, the files already
		/// closed stay on disk and the later ones are not written.
		/// </summary>
		public static void WriteData(string folder)
		{
			// Sites
			using (TextWriter writer = File.CreateText( folder + "\\sites.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );

				// Header names are written by position and must stay in the same order as the
				// values written for each site below; inserting a column in one place without the
				// other shifts every later column.
				csvW.WriteField( "ID" );
				csvW.WriteField( "DescriptionID" );
				csvW.WriteField( "InstallDate" );
				csvW.WriteField( "SerialNo" );
				csvW.WriteField( "CustomerName" );
				csvW.WriteField( "Address1" );
				csvW.WriteField( "Address2" );
				csvW.WriteField( "City" );
				csvW.WriteField( "State" );
				csvW.WriteField( "Zip" );
				csvW.WriteField( "Country" );
				csvW.WriteField( "Contact1Name" );
				csvW.WriteField( "Contact1Phone" );
				csvW.WriteField( "Contact1Fax" );
				csvW.WriteField( "Contact2Name" );
				csvW.WriteField( "Contact2Phone" );
				csvW.WriteField( "Contact2Fax" );
				csvW.NextRecord();	

				foreach ( SITE site in SITES.sites )
				{
					csvW.WriteField<uint>( site.recAddr.RecId );
					// A zero RecId is written as an empty field rather than 0, e.g. RecId 0 gives
					// an empty DescriptionID cell and RecId 12 gives "12"; ToString makes both
					// branches strings.
					csvW.WriteField( ( site.description_dba.RecId > 0 ) ? site.description_dba.RecId.ToString() : string.Empty );
					csvW.WriteField( site.install_date );
					csvW.WriteField( site.serial_no );
					csvW.WriteField( site.customer_name );
					csvW.WriteField( site.address1 );
					csvW.WriteField( site.address2 );
					csvW.WriteField( site.city );
					csvW.WriteField( site.state );
					csvW.WriteField( site.zip );
					csvW.WriteField( site.country );
					csvW.WriteField( site.contact1_name );
					csvW.WriteField( site.contact1_phone );
					csvW.WriteField( site.contact1_fax );
					csvW.WriteField( site.contact2_name );
					csvW.WriteField( site.contact2_phone );
					csvW.WriteField( site.contact2_fax );
					csvW.NextRecord();
				}
			}

			// Site Facilities
			using (TextWriter writer = File.CreateText( folder + "\\facilities.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );

				csvW.WriteField( "ID" );
				csvW.WriteField( "FacilityName" );
				csvW.WriteField( "DatabasePath" );
				csvW.NextRecord();
				// Facilities carry no reference columns; each row is the RecId plus the name and
				// database path strings.
				foreach ( SITE_FACILITY f in SITE_FACILITIES.facilities )
				{
					csvW.WriteField<uint>( f.recAddr.RecId );
					csvW.WriteField( f.facility_name );
					csvW.WriteField( f.database_path );
					csvW.NextRecord();
				}
			}

			// Site Users
			using (TextWriter writer = File.CreateText( folder + "\\users.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse,false );

				// The users header lists 77 columns, in the same order as the 77 fields written
				// per user in the loop below: five identifier and setting columns, then login,
				// password, the colour value and the PERMIT flags. Any column added or moved has
				// to be changed in both places at the same position.
				csvW.WriteField( "ID" );
				csvW.WriteField( "Privileges" );
				csvW.WriteField( "ToolUse" );
				csvW.WriteField( "DescriptionID" );
				csvW.WriteField( "CurrentFacilityID" );
				csvW.WriteField( "Login" );
				csvW.WriteField( "Password" );
				csvW.WriteField( "UseColor" );
				csvW.WriteField( "PERMIT_BUILDING" );
				csvW.WriteField( "PERMIT_CABINET" );
				csvW.WriteField( "PERMIT_CORE" );
				csvW.WriteField( "PERMIT_COREMARK" );
				csvW.WriteField( "PERMIT_DEPT" );
				csvW.WriteField( "PERMIT_DISPLACED" );
				csvW.WriteField( "PERMIT_DOOR" );
				csvW.WriteField( "PERMIT_EMPLOYEE" );
				csvW.WriteField( "PERMIT_FACILITY" );
				csvW.WriteField( "PERMIT_HOOK" );
				csvW.WriteField( "PERMIT_KEY_CARD" );
				csvW.WriteField( "PERMIT_KEYMARK" );
				csvW.WriteField( "PERMIT_KEYRING" );
				csvW.WriteField( "PERMIT_LOCK" );
				csvW.WriteField( "PERMIT_MASTERKEY" );
				csvW.WriteField( "PERMIT_PRODUCT" );
				csvW.WriteField( "PERMIT_REPORTS" );
				csvW.WriteField( "PERMIT_SITE" );
				csvW.WriteField( "PERMIT_UNASSIGNED" );
				csvW.WriteField( "PERMIT_USER" );
				csvW.WriteField( "PERMIT_SUPER_USER" );
				csvW.WriteField( "PERMIT_VIEW_CODES" );
				csvW.WriteField( "PERMIT_UPDATE" );
				csvW.WriteField( "PERMIT_TRANSACTIONS" );
				csvW.WriteField( "PERMIT_PIN_CALC" );
				csvW.WriteField( "PERMIT_VIEW_MASTER_CODES" );
				csvW.WriteField( "PERMIT_UPDATE_SOME" );
				csvW.WriteField( "PERMIT_TRANSACTIONS_SOME" );
				csvW.WriteField( "PERMIT_TRANS_RPT" );
				csvW.WriteField( "PERMIT_UPDATE_BUILDING" );
				csvW.WriteField( "PERMIT_UPDATE_CABINET" );
				csvW.WriteField( "PERMIT_UPDATE_CORE" );
				csvW.WriteField( "PERMIT_UPDATE_COREMARK" );
				csvW.WriteField( "PERMIT_UPDATE_DEPT" );
				csvW.WriteField( "PERMIT_UPDATE_DISPLACED" );
				csvW.WriteField( "PERMIT_UPDATE_DOOR" );
				csvW.WriteField( "PERMIT_UPDATE_EMPLOYEE" );
				csvW.WriteField( "PERMIT_UPDATE_FACILITY" );
				csvW.WriteField( "PERMIT_UPDATE_HOOK" );
				csvW.WriteField( "PERMIT_UPDATE_KEY" );
				csvW.WriteField( "PERMIT_UPDATE_KEYMARK" );
				csvW.WriteField( "PERMIT_UPDATE_KEYRING" );
				csvW.WriteField( "PERMIT_UPDATE_LOCK" );
				csvW.WriteField( "PERMIT_UPDATE_MASTERKEY" );
				csvW.WriteField( "PERMIT_UPDATE_PRODUCT" );
				csvW.WriteField( "PERMIT_UPDATE_REPORTS" );
				csvW.WriteField( "PERMIT_UPDATE_SITE" );
				csvW.WriteField( "PERMIT_UPDATE_UNASSIGNED" );
				csvW.WriteField( "PERMIT_UPDATE_USER" );
				csvW.WriteField( "PERMIT_TRANS_BUILDING" );
				csvW.WriteField( "PERMIT_TRANS_CABINET" );
				csvW.WriteField( "PERMIT_TRANS_CORE" );
				csvW.WriteField( "PERMIT_TRANS_COREMARK" );
				csvW.WriteField( "PERMIT_TRANS_DEPT" );
				csvW.WriteField( "PERMIT_TRANS_DISPLACED" );
				csvW.WriteField( "PERMIT_TRANS_DOOR" );
				csvW.WriteField( "PERMIT_TRANS_EMPLOYEE" );
				csvW.WriteField( "PERMIT_TRANS_FACILITY" );
				csvW.WriteField( "PERMIT_TRANS_HOOK" );
				csvW.WriteField( "PERMIT_TRANS_KEY" );
				csvW.WriteField( "PERMIT_TRANS_KEYMARK" );
				csvW.WriteField( "PERMIT_TRANS_KEYRING" );
				csvW.WriteField( "PERMIT_TRANS_LOCK" );
				csvW.WriteField( "PERMIT_TRANS_MASTERKEY" );
				csvW.WriteField( "PERMIT_TRANS_PRODUCT" );
				csvW.WriteField( "PERMIT_TRANS_REPORTS" );
				csvW.WriteField( "PERMIT_TRANS_SITE" );
				csvW.WriteField( "PERMIT_TRANS_UNASSIGNED" );
				csvW.WriteField( "PERMIT_TRANS_USER" );
				csvW.NextRecord();						
				foreach ( SITE_USER user in SITE_USERS.users )
				{
					csvW.WriteField<uint>( user.recAddr.RecId );
					// Privileges and tool use are written as their raw unsigned numbers, with no
					// splitting into individual flags.
					csvW.WriteField<uint>( user.user_privileges );
					csvW.WriteField<uint>( user.tool_use );
					// Same zero-to-empty rule as in sites.csv, applied to both the description and
					// the current facility reference, so a user whose current facility RecId is 0
					// gets an empty CurrentFacilityID cell.
					csvW.WriteField( (user.description_dba.RecId > 0) ?  user.description_dba.RecId.ToString() : String.Empty);
					csvW.WriteField( ( user.current_facility_dba.RecId > 0 ) ? user.current_facility_dba.RecId.ToString() : string.Empty );
					csvW.WriteField( user.user_login );
					// Written as the stored string, with no transformation.
					csvW.WriteField( user.user_password );
					csvW.WriteField<Int16>( user.use_color );
					// Each PERMIT value is written as a Byte, so it appears as a decimal number
					// from 0 to 255 rather than as true or false text.
					csvW.WriteField<Byte>( user.PERMIT_BUILDING );
					csvW.WriteField<Byte>( user.PERMIT_CABINET );
					csvW.WriteField<Byte>( user.PERMIT_CORE );
					csvW.WriteField<Byte>( user.PERMIT_COREMARK );
					csvW.WriteField<Byte>( user.PERMIT_DEPT );
					csvW.WriteField<Byte>( user.PERMIT_DISPLACED );
					csvW.WriteField<Byte>( user.PERMIT_DOOR );
					csvW.WriteField<Byte>( user.PERMIT_EMPLOYEE );
					csvW.WriteField<Byte>( user.PERMIT_FACILITY );
					csvW.WriteField<Byte>( user.PERMIT_HOOK );
					csvW.WriteField<Byte>( user.PERMIT_KEY_CARD);
					csvW.WriteField<Byte>( user.PERMIT_KEYMARK );
					csvW.WriteField<Byte>( user.PERMIT_KEYRING );
					csvW.WriteField<Byte>( user.PERMIT_LOCK );
					csvW.WriteField<Byte>( user.PERMIT_MASTERKEY );
					csvW.WriteField<Byte>( user.PERMIT_PRODUCT );
					csvW.WriteField<Byte>( user.PERMIT_REPORTS );
					csvW.WriteField<Byte>( user.PERMIT_SITE );
					csvW.WriteField<Byte>( user.PERMIT_UNASSIGNED );
					csvW.WriteField<Byte>( user.PERMIT_USER );
					csvW.WriteField<Byte>( user.PERMIT_SUPER_USER );
					csvW.WriteField<Byte>( user.PERMIT_VIEW_CODES );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE );
					csvW.WriteField<Byte>( user.PERMIT_TRANSACTIONS );
					csvW.WriteField<Byte>( user.PERMIT_PIN_CALC );
					csvW.WriteField<Byte>( user.PERMIT_VIEW_MASTER_CODES );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_SOME );
					csvW.WriteField<Byte>( user.PERMIT_TRANSACTIONS_SOME );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_RPT );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_BUILDING );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_CABINET );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_CORE );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_COREMARK );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_DEPT );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_DISPLACED );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_DOOR );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_EMPLOYEE );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_FACILITY );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_HOOK );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_KEY );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_KEYMARK );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_KEYRING );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_LOCK );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_MASTERKEY );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_PRODUCT );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_REPORTS );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_SITE );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_UNASSIGNED );
					csvW.WriteField<Byte>( user.PERMIT_UPDATE_USER );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_BUILDING );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_CABINET );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_CORE );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_COREMARK );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_DEPT );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_DISPLACED );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_DOOR );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_EMPLOYEE );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_FACILITY );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_HOOK );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_KEY );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_KEYMARK );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_KEYRING );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_LOCK );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_MASTERKEY );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_PRODUCT );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_REPORTS );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_SITE );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_UNASSIGNED );
					csvW.WriteField<Byte>( user.PERMIT_TRANS_USER );
					csvW.NextRecord();
				}
			}

			// Site Descriptions
			using (TextWriter writer = File.CreateText( folder + "\\site_descriptions.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );

				csvW.WriteField( "ID" );
				csvW.WriteField( "Description" );
				csvW.NextRecord();
				// Descriptions come from their own collection, not through sites or users, so
				// every description record is exported whether or not anything refers to it.
				foreach ( SITE_DESCRIPTION desc in SITE_DESCRIPTIONS.descriptions )
				{
					csvW.WriteField<uint>( desc.recAddr.RecId );
					csvW.WriteField( desc.description );
					csvW.NextRecord();
				}
			}

			// Site Notes
			using (TextWriter writer = File.CreateText( folder + "\\site_notes.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );
				csvW.WriteField( "ID" );
				csvW.WriteField( "Note" );
				csvW.NextRecord();

				// Second pass over SITES.sites: one row per note, so a site with three notes
				// yields three rows with the same ID and a site with no notes yields none.
				foreach ( SITE s in SITES.sites )
				{
					foreach ( string note in s.notes )
					{
						csvW.WriteField<uint>( s.recAddr.RecId );
						csvW.WriteField( note );
						csvW.NextRecord();
					}
				}
			}

			// Site Reports
			using (TextWriter writer = File.CreateText( folder + "\\reports.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );
				csvW.WriteField( "ID" );
				csvW.WriteField( "CategoryId" );
				csvW.WriteField( "Report_Name" );
				csvW.NextRecord();

				foreach ( REPORT report in REPORTS.reports )
				{
					
					csvW.WriteField<uint>( report.recAddr.RecId );
					// report_category is written as a plain int into the CategoryId column.
					csvW.WriteField<int>( report.report_category );
					csvW.WriteField( report.report_name );
					csvW.NextRecord();
				}
			}


		}
	}

}
