/*
 * One playlist entry: its id, its title, and whether it is checked for playing.
 */
namespace YTPlayer
{
	/*========================================================*/
	/// <summary>プレイ リスト用データ クラス</summary>
	/*========================================================*/
	public class YTData
	{
		public string	id = string.Empty;
		public string	title = string.Empty;
		public bool		check = true;
	}
}
