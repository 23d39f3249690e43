/// <summary>
/// Row pairing a minimum destroyed-box count with a point multiplier percent.
/// </summary>
public class CSVGamePointMultiTable
{
	public int boxDestroyMin;
	public int multiplePercent;

	public CSVGamePointMultiTable(CSVRow row)
	{
		boxDestroyMin = row.Int("boxDestroyMin");
		multiplePercent = row.Int("multiplePercent");
	}
}
