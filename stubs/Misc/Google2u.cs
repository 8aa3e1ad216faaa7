// Stand-in for the Google2u asset's row and database interfaces (not the asset's code), which the
// exported tables in Google2u/*.cs implement.
public interface IGoogle2uRow
{
    int Length { get; }

    string this[int i] { get; }

    string GetStringDataByIndex(int index);

    string GetStringData(string colID);
}

public interface IGoogle2uDB
{
    IGoogle2uRow GetGenRow(string in_RowString);
}
