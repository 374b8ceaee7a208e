/*
 * Runs SQL against the database named by the dbtaxiservice connection string, opening a fresh
 * connection for each call and closing it in finally. The Query overloads fill and return a new
 * DataTable, and the NonQuery overloads return whether execution finished without an exception.
 * Failures never propagate: the message goes to PersianMessagebox.ShowMessage.Show and the caller
 * gets an empty table or false. The overloads that take a caller-built command or adapter attach
 * the connection themselves and dispose that object afterwards.
 */
using System;
using System.Configuration;
using System.Data;

using System.Data.SqlClient;



namespace TaxiService.Classes
{
    class ClsDAL
    {
        /// <summary>
        /// Read once when the class is first used, so a missing entry makes that first use throw,
        /// outside any of the try blocks below.
        /// </summary>
        private static string ConnectionString=ConfigurationManager.ConnectionStrings["dbtaxiservice"].ConnectionString;
        /// <summary>
        /// Executes the SQL text exactly as given, so the caller composes the whole statement. On
        /// error the returned table holds whatever Fill had loaded, which is empty if opening the
        /// connection failed.
        /// </summary>
        public static DataTable Query(string sql)
        {
            DataTable dt = new DataTable();
            SqlConnection con = null;
            SqlDataAdapter sda = null;
            try
            {
             con= new SqlConnection(ConnectionString);
             con.Open();
             sda = new SqlDataAdapter(sql, con);
             sda.Fill(dt);
               
            }
            catch (System.Exception ex)
            {
                PersianMessagebox.ShowMessage.Show(ex.Message);
            }
            finally
            {
                if (sda != null)
                {
                    sda.Dispose();
                    sda=null;
                }
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                    con = null;
                
                }
            }
            return dt;
        }
        /// <summary>
        /// True only means ExecuteNonQuery did not throw, so a delete that matches zero rows still
        /// returns true.
        /// </summary>
        public static bool NonQuery(string sql)
        {
            bool Result = false;
            SqlConnection con = null;
            SqlCommand com = new SqlCommand();
            try
            {
                con = new SqlConnection(ConnectionString);
                con.Open();
                com = new SqlCommand(sql, con);
                com.ExecuteNonQuery();
                Result = true;

            }
            catch (System.Exception ex)
            {
                PersianMessagebox.ShowMessage.Show(ex.Message);
                
            }
            finally
            {
                if (com != null)
                {
                    com.Dispose();
                    com = null;

                }
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                    con = null;
                }
            }
            return Result;
        }
        /// <summary>
        /// The caller builds the command text and parameters without a connection. This method
        /// supplies one and then disposes the command, so the command cannot be reused after the
        /// call.
        /// </summary>
        public static bool NonQuery(SqlCommand com)
        {
            bool result = false;
            SqlConnection con = null;
            try
            {
                con = new SqlConnection(ConnectionString);
                con.Open();
                com.Connection = con;
                com.ExecuteNonQuery();

                result = true;
            }
            catch (System.Exception ex)
            {
                
                PersianMessagebox.ShowMessage.Show(ex.Message); 
            }
            finally
            {
                if (com != null)
                {
                    com.Dispose();
                    com = null;
                
                }
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                    con = null;
                }
            }
            return result;
        }
        /// <summary>
        /// Forces the adapter's select command to plain text and binds it to a new connection. The
        /// adapter is disposed afterwards, so callers pass a new one each time.
        /// </summary>
        public static DataTable Query(SqlDataAdapter da)
        {
            DataTable dt= new DataTable();
            SqlConnection con= null;

            try
            {
                con = new SqlConnection(ConnectionString);
                con.Open();
                da.SelectCommand.Connection = con;
                da.SelectCommand.CommandType = CommandType.Text;
                da.Fill(dt);
                

            }
            catch (System.Exception ex)
            {

                PersianMessagebox.ShowMessage.Show(ex.Message);
            }
            finally
            {
                if (da != null)
                {
                    da.Dispose();
                    da = null;
                
                }
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                    con = null;
                
                }
            }
            return dt;
        }




    }
}
