// Stand-in for Google2u's row interface (the Google Sheets importer): the members every generated row class implements.
namespace Google2u
{
    public interface IGoogle2uRow
    {
        int Length { get; }
        string this[int i] { get; }
        string GetStringDataByIndex(int index);
        string GetStringData(string colID);
    }
}
