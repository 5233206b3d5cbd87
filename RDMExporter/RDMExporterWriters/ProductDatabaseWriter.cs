/*
 * Exports the in-memory product tables from the RDMProductDb static collections to four CSV files
 * in one folder: products, product notes, product descriptions and manufacturers. WriteData writes
 * each file in turn as a header row followed by one row per record, with the record's RecId first
 * and, for products, the RecId of each referenced manufacturer and description.
 */
using System;
using System.IO;
using CsvHelper;
using RDMProductDb;

namespace RDMExporterWriters
{
	public static class ProductDatabaseWriter
	{
		#region Variables
		/// <summary>
		/// Every CsvWriter below is built with this culture when its file is opened, so callers
		/// must change it before calling WriteData.
		/// </summary>
		public static System.Globalization.CultureInfo cultureToUse = System.Globalization.CultureInfo.CurrentCulture;
		#endregion

		/// <summary>
		/// The folder must already exist, and File.CreateText overwrites same-named files; an
		/// exception part way leaves earlier files written and later ones missing.
		/// </summary>
		public static void WriteData(string folder)
		{
			// Products
			using (TextWriter writer = File.CreateText( folder + "\\products.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );

				csvW.WriteField( "ID" );
				csvW.WriteField( "ManufacturerID" );
				csvW.WriteField( "DescriptionID" );
				csvW.WriteField( "NumCores" );
				csvW.WriteField( "ProductName" );
				csvW.WriteField( "ProductTypeIX" );
				csvW.NextRecord();
				
				foreach ( PRODUCT p in PRODUCTS.products )
				{

					csvW.WriteField<uint>( p.recAddr.RecId );
					csvW.WriteField<uint>( p.manufacturer_dba.RecId );
					csvW.WriteField<uint>( p.description_dba.RecId );
					csvW.WriteField<Int32>( p.num_cores );
					csvW.WriteField( p.product_name );
					csvW.WriteField<Int16>( p.product_type_ix );
					csvW.NextRecord();
				}
			}

			// Product Notes
			using (TextWriter writer = File.CreateText( folder + "\\products_notes.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );
				csvW.WriteField( "ID" );
				csvW.WriteField( "Note" );
				csvW.NextRecord();

				foreach ( PRODUCT p in PRODUCTS.products )
				{
					// One row per note rather than per product: three notes give three rows
					// sharing the product's ID, and no notes give no row.
					foreach ( string note in p.notes )
					{
						csvW.WriteField<uint>( p.recAddr.RecId );
						csvW.WriteField( note );
						csvW.NextRecord();
					}
				}
			}

			// Product Descriptions
			using (TextWriter writer = File.CreateText( folder + "\\product_descriptions.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );
				csvW.WriteField( "ID" );
				csvW.WriteField( "Description" );
				csvW.NextRecord();

				foreach ( PRODUCT_DESCRIPTION d in PRODUCT_DESCRIPTIONS.descriptions )
				{
					csvW.WriteField<uint>( d.recAddr.RecId );
					csvW.WriteField( d.description );
					csvW.NextRecord();
				}
			}

			// Manufacturers
			using (TextWriter writer = File.CreateText( folder + "\\manufacturers.csv" ))
			{
				var csvW = new CsvWriter( writer, cultureToUse, false );
				csvW.WriteField( "ID" );
				csvW.WriteField( "ManufacturerName" );
				csvW.NextRecord();

				foreach ( MANUFACTURER m in MANUFACTURERS.manufacturers )
				{
					csvW.WriteField<uint>( m.recAddr.RecId );
					csvW.WriteField( m.manufacturer );
					csvW.NextRecord();
				}
			}

		}
	}

}
