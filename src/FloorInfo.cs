using System.Collections.Generic;

[System.Serializable]
public class FloorInfo
{
	// Stays null until the first block is added; SquareRecorder reads null as a floor not recorded.
	public List<SqaureRecordInfo> sqaureRecordInfos;

	public void AddSquareRecordInfo(SqaureRecordInfo sqaureRecordInfo)
	{
		if (sqaureRecordInfos == null)
		{
			sqaureRecordInfos = new List<SqaureRecordInfo>();
		}
		sqaureRecordInfos.Add(sqaureRecordInfo);
	}
}
