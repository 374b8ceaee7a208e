/*
 * Runs stored procedures on the dbtaxiservice database in the same way as ClsDAL. Each call opens
 * and closes its own connection, shows any exception message through PersianMessagebox and returns
 * an empty table or false instead of throwing.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;


namespace TaxiService.Classes
{
    class ClsDAL2
    {
    private static string ConnectionString = ConfigurationManager.ConnectionStrings["dbtaxiservice"].ConnectionString;
    /// <summary>
    /// ProcName is the procedure's name, not SQL text, and the adapter's command type is switched
    /// to StoredProcedure before Fill.
    /// </summary>
    public static DataTable Query(string ProcName)
    {
        DataTable dt = new DataTable();
        SqlConnection con = null;
        SqlDataAdapter sda = null;
            
            
        try
        {
        con = new SqlConnection(ConnectionString);
        con.Open();
        sda = new SqlDataAdapter(ProcName, con);
        sda.SelectCommand.CommandType=CommandType.StoredProcedure;    
        sda.Fill(dt);

        }
        catch (System.Exception ex)
        {
                PersianMessagebox.ShowMessage.Show(ex.Message) ;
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
                con=null;
            }
        }
        return dt;
    }

    /// <summary>
    /// The command arrives holding a procedure name and parameters, and the connection and command
    /// type are set here. The command is disposed whatever the outcome, so the caller must not
    /// reuse it.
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
            com.CommandType = CommandType.StoredProcedure;
            com.ExecuteNonQuery();
            result = true;
        }
        catch (System.Exception ex)
        {
                PersianMessagebox.ShowMessage.Show(ex.Message) ;
        }
        finally
        {
            com.Dispose();
            com = null;
                

            if (con != null)
            {
                con.Close();
                con.Dispose();
                con = null;
            }
            


        }
        return result;
    }
           
    }
}
