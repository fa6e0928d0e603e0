/*
 * Holds one route point of an employee, with latitude and longitude kept as strings.
 */
namespace Torrinia.DTO
{
    public class TrajetoDTO
    {
        public int CodFunc { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
}
