/*
 * Holds one row of two numbers, first and second column.
 */
namespace TalveVio
{
    public class TableData
    {
        public double FirstColumn { get; set; }
        public double SecondColumn { get; set; }
    }
}
