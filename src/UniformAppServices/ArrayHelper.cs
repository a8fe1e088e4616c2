using System;
using System.Collections;

namespace GALRENO.UniformAppServices
{
	public class ArrayHelper
	{
		private ArrayHelper(){}

		/// <summary>
		/// Copies the array's items into the list, after clearing the list when bClearList is true.
		/// </summary>
		public static void CopyArrayToArrayList(Array array, ArrayList list, bool bClearList)
		{
			if (bClearList)
			{
				list.Clear();
			}
			list.AddRange(array);
		}
	}
}
