/*
 * A calendar date held as a short year and byte month and day.
 */
namespace MileNor
{
    public struct dateStruct
    {
       public short year;
       public byte month;
       public byte day;
    }
}
