/*
 * Holds a horizontal and a vertical DPI value as two public fields.
 */
namespace fenvania
{
    public class DPI
    {
        
        public double dpi_x; 
        public double dpi_y;
    }
}
