/*
 * Abstract base for customers and drivers. It keeps id, name, phone and address in protected
 * fields set only by constructors, and declares the four data operations each subclass implements.
 */
using System.Data;

namespace TaxiService.Classes
{
    abstract class ClsPerson
    {
        protected string Name;
        protected string Phone;
        protected string Address;
        /// <summary>
        /// Stays 0 when a constructor without an id is used, as for a record about to be inserted.
        /// </summary>
        protected int Id;



        public abstract DataTable Select();
        public abstract bool Insert();
        public abstract bool Delete();
        public abstract bool Edit();

        public ClsPerson()
        {

        }
        public ClsPerson(string name,string phone,string address)
        {
            this.Name = name;
            this.Phone = phone;
            this.Address = address;
        }
        public ClsPerson(int id,string name,string phone,string address)
        {
            this.Id = id;
            this.Name = name;
            this.Phone = phone;
            this.Address = address;
        }
        public ClsPerson(int id)
        {
            this.Id = id;
        }

    }
}
