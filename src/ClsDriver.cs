/*
 * Driver records, including the car's name, id and colour, are managed through stored procedures
 * that ClsDAL2 executes. Each method packs the inherited person fields and the car fields into a
 * command named after a procedure and returns that call's result. Success means only that the
 * procedure ran without an exception.
 */
using System.Data;
using System.Data.SqlClient;


namespace TaxiService.Classes
{
    class ClsDriver: ClsPerson
    {
        private string carname;
        private string carid;
        private string carcolor;

        public ClsDriver()
        {

        }
        public ClsDriver(int id):base(id)
        {

        }
        /// <summary>
        /// As in the customer class, address and phone are passed to the base in swapped order to
        /// match its (name, phone, address) signature.
        /// </summary>
        public ClsDriver(int id, string name, string add, string phone, string carname, string carid, string carcolor)
            : base(id, name, phone, add)
        {
            this.carcolor = carcolor;
            this.carid = carid;
            this.carname = carname;
        }
        public ClsDriver(string name, string add, string phone, string carname, string carid, string carcolor)
            : base(name, phone, add)
        {
            this.carcolor = carcolor;
            this.carid = carid;
            this.carname = carname;
        }
        public override DataTable Select()
        {
            return ClsDAL2.Query("SelectDriver");
        }

        public override bool Insert()
        {
            // Parameters are added by name, so their order here need not match the procedure's
            // declaration.
            SqlCommand com = new SqlCommand();
            com.CommandText = "InsertDriver";
            com.Parameters.Add("@Dname", Name);
            com.Parameters.Add("Dphone", Phone);
            com.Parameters.Add("Daddress", Address);
            com.Parameters.Add("@carname", carname);
            com.Parameters.Add("@carid", carid);
            com.Parameters.Add("@carcolor", carcolor);
            return ClsDAL2.NonQuery(com);




        }
        public override bool Delete()
        {
            SqlCommand com = new SqlCommand();
            com.CommandText = "DeleteDriver";
            com.Parameters.Add("@id", Id);
            return ClsDAL2.NonQuery(com);
        }

        public override bool Edit()
        {
            SqlCommand com = new SqlCommand();
            com.CommandText = "UpdateDriver";
            com.Parameters.Add("@Dname", Name);
            com.Parameters.Add("Dphone", Phone);
            com.Parameters.Add("Daddress", Address);
            com.Parameters.Add("@carname", carname);
            com.Parameters.Add("@carid", carid);
            com.Parameters.Add("@carcolor", carcolor);
            // Id identifies the row to update, and only the constructors that take an id set it.
            com.Parameters.Add("@id", Id);
            return ClsDAL2.NonQuery(com);
            
        }
    }
}
