/*
 * Pairs an id with a name; ToString returns the name, so the object displays as its name.
 */
namespace Fentetra.Domain
{
    public class Country
    {
        public Country(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; set; }
        public string name { get; set; }

        public override string ToString()
        {
            return name;
        }
    }
}
