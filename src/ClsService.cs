/*
 * Records which driver served which customer on which day and reads those records back from
 * view_SelectService. The constructor chosen decides which method has its data: the (did, cid) one
 * feeds Insert, the (bd, ed) one feeds selectlimit, and select needs neither. Every call goes
 * through ClsDAL, which owns the connection and the error handling.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;


namespace TaxiService.Classes
{
    class ClsService
    {
        
        int Did;
        int Cid;
        string Date;
        string bdate;
        string edate;
        public ClsService()
        {

        }
        public ClsService(string bd, string ed)
        {
            bdate = bd;
            edate = ed;
        }
        public ClsService(int did, int cid)
        {
            Did = did;
            Cid = cid;
            Date = DateTime.Now.ToString("dd/MM/yyyy");


        }


        public DataTable select()
        {
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = new SqlCommand();
            da.SelectCommand.CommandText = "Select * from view_SelectService where Date=@Date";
            // The Date type drops the time part of DateTime.Now, so the filter matches rows dated
            // today.
            da.SelectCommand.Parameters.Add("@Date", SqlDbType.Date).Value = DateTime.Now;




            return ClsDAL.Query(da);

        }

        public DataTable selectlimit()
        {
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = new SqlCommand();
            // Between includes both bounds, so equal bd and ed return a single day's services.
            da.SelectCommand.CommandText = "Select * from view_SelectService where Date between @Date1 and @Date2";
            da.SelectCommand.Parameters.Add("@Date1", SqlDbType.Date).Value = bdate;
            da.SelectCommand.Parameters.Add("@Date2", SqlDbType.Date).Value = edate;




            return ClsDAL.Query(da);

        }



        public bool Insert()
        {
            SqlCommand com = new SqlCommand();
            string sql = "insert into tbl_service (did,cid,Date) values (@Did,@Cid,@date)";
            com.CommandText = sql;
            com.Parameters.Add("@Did", SqlDbType.Int).Value = Did;
            com.Parameters.Add("@Cid", SqlDbType.Int).Value = Cid;
            // The stored date is taken from the clock at the moment Insert runs.
            com.Parameters.Add("@date", SqlDbType.Date).Value = DateTime.Now;

            return ClsDAL.NonQuery(com);

        }

    }
}
