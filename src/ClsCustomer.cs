/*
 * Customer records in tbl_customer are read, added, removed and updated using the shared person
 * fields. Every call is handed to ClsDAL, which opens its own connection and reports errors
 * itself. Select returns the whole table, and the other three return true when the statement ran
 * without an exception.
 */
using System.Linq;
using System.Data;
using System.Data.SqlClient;


namespace TaxiService.Classes
{
    class ClsCustomer:ClsPerson
    {
       public ClsCustomer()
       {

       }
       public ClsCustomer(int id) : base(id)
       {

       }

        /// <summary>
        /// Address and phone arrive in the opposite order to the base constructor's (name, phone,
        /// address), so they are swapped when passed on.
        /// </summary>
        public ClsCustomer(int id,string name,string add,string phone):base(id,name,phone,add)
        {

        }
        public ClsCustomer(string name, string add, string phone) : base(name, phone, add)
        {

        }
        public override DataTable Select()
        {
            string sql = "select * from tbl_customer";

            return ClsDAL.Query(sql);
        }

        public override bool Insert()
        {
         SqlCommand com = new SqlCommand();
         com.CommandText = "insert into tbl_customer (customername,customeraddress,customerphone) values(@name,@address,@phone)";
         // The null fallback sends an empty string rather than a null value, which SqlClient would
         // treat as a parameter that was never supplied.
         com.Parameters.AddWithValue("@name", Name ?? string.Empty);
         com.Parameters.AddWithValue("@address", Address ?? string.Empty);
         com.Parameters.AddWithValue("@phone", Phone ?? string.Empty);

           return ClsDAL.NonQuery(com);
        }

        public override bool Delete()
        {
            string sql = "delete from tbl_customer where customerid=" + Id;
            return ClsDAL.NonQuery(sql);
        }

        public override bool Edit()
        {
         SqlCommand com = new SqlCommand();
         com.CommandText = "update tbl_customer set customername=@name,customerphone=@phone,customeraddress=@address where customerid=@id";
         com.Parameters.AddWithValue("@name", Name ?? string.Empty);
         com.Parameters.AddWithValue("@phone", Phone ?? string.Empty);
         com.Parameters.AddWithValue("@address", Address ?? string.Empty);
         com.Parameters.AddWithValue("@id", this.Id);
         return ClsDAL.NonQuery(com);
        }
    }
}
