/*
 * Ordered list of KeyMapping entries that link parent key columns to child key columns.
 * ObjectReference walks them in list order to build a child WHERE clause, and
 * ParentCountColumnPrimaryKey fills one through AppendKeyMappingToParent.
 */
using System.Collections;
using GALRENO.UniformAppServices;

namespace GALRENO.Persistence.ORMetadata
{
	public class Join
	{
		private ArrayList m_lstKeyMappings;

		public Join()
		{
			m_lstKeyMappings = new ArrayList();
		}

		public KeyMapping[] KeyMappings
		{
			get
			{
				// Returns a new array on each call, so add mappings through AddKeyMapping rather
				// than by editing the result.
				return (KeyMapping[])m_lstKeyMappings.ToArray(typeof(KeyMapping));
			}
			set
			{
				ArrayHelper.CopyArrayToArrayList(value,m_lstKeyMappings,true);
			}
		}

		public void ClearMappings()
		{
			m_lstKeyMappings.Clear();
		}

		public void AddKeyMapping(string strParentKeyColumn, string strChildKeyColumn, string
			strParentKeyTableName)
		{
			KeyMapping keyMapping=new KeyMapping();
			keyMapping.ParentKeyColumn = strParentKeyColumn;
			keyMapping.ChildKeyColumn = strChildKeyColumn;
			keyMapping.ParentKeyTableName = strParentKeyTableName;
			m_lstKeyMappings.Add(keyMapping);
		}

		public void AddKeyMapping(KeyMapping keyMapping)
		{
			m_lstKeyMappings.Add(keyMapping);
		}

	} //end class Join
} //end namespace
