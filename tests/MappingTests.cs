/*
 * Tests the object-relational metadata: where the class-map repository is found, how the map for
 * Order is read, cached and queried, which failures GetClassToDbMap raises, and that member maps
 * set on a new map can be replaced. The repository test reloads the shared loader singleton from
 * temporary config files. Its finally block restores the loader, so later tests see the
 * application config again.
 */
using System;
using System.IO;
using System.Linq;
using GALRENO.Persistence.ORMetadata;
using GALRENO.Persistence.ORMetadata.Configuration;
using GALRENO.UniformAppServices.XmlRepository;
using NullableTypes;
using Xunit;

namespace GALRENO.Persistence.Tests
{
	public class MappingTests
	{
		[Fact]
		public void RepositoryComesFromTheConfigSectionElseTheApplicationFolder()
		{
			// The loader is a singleton shared by every test, and whatever config it last loaded
			// stays in force until it is loaded again.
			ORMetadataConfigurationLoader loader = ORMetadataConfigurationLoader.Instance;
			Assert.Equal("ClassMaps", loader.ORMetadataConfiguration.Repository.Item.Path);

			// The server takes its repository once; it keeps the application's while the loader reads others.
			ORMetadataServer.GetClassToDbMap(typeof(Order));
			string strOtherConfig = Path.GetTempFileName();
			try
			{
				// The temporary file is the test host's own config with only the quoted
				// "ClassMaps" value changed, so the repository path is the only difference.
				string strAppConfig = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "testhost.dll.config"));
				File.WriteAllText(strOtherConfig, strAppConfig.Replace("\"ClassMaps\"", "\"OtherMaps\""));
				loader.LoadORMetadataConfig(strOtherConfig);
				Assert.Equal("OtherMaps", loader.ORMetadataConfiguration.Repository.Item.Path);

				// An empty configuration has no section to read, so the loader falls back to a
				// DefaultDirectoryRepository rooted at the application base directory.
				File.WriteAllText(strOtherConfig, "<configuration />");
				loader.LoadORMetadataConfig(strOtherConfig);
				Assert.IsType<DefaultDirectoryRepository>(loader.ORMetadataConfiguration.Repository.Item);
				Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, loader.ORMetadataConfiguration.Repository.Item.Path);
			}
			finally
			{
				// Calling it with no path reloads the application config; without this, later
				// tests would search "OtherMaps" or the base directory for maps.
				loader.LoadORMetadataConfig();
				File.Delete(strOtherConfig);
			}
		}

		[Fact]
		public void ClassMapIsReadFromItsXmlFileCachedAndAnswersItsLookups()
		{
			ClassToDbMap map = ORMetadataServer.GetClassToDbMap(typeof(Order));

			// Order[] returns the very same cached instance as Order, so an array type is looked
			// up by its element type.
			Assert.Same(map, ORMetadataServer.GetClassToDbMap(typeof(Order[])));
			Assert.Equal(typeof(Order), map.Type);
			Assert.Equal("ORDERS", map.RootTable.TableName);
			// Lower-case "orders_hist" and "hist_note" find the upper-case table and column, so
			// these lookups ignore case.
			Assert.True(map.GetAggregateTableByName("orders_hist").CascadeRules.CascadeDeletes);
			Assert.Equal("HistoryNote", map.GetMemberMapByColumnName("hist_note", "ORDERS_HIST").MemberName);
			Assert.Equal(typeof(NullableDecimal), map.GetMemberMapsByMemberName("Price")[0].Type);
			// Id is mapped in both tables and comes back root table first, then ORDERS_HIST.
			Assert.Equal(new[] { "ORDERS", "ORDERS_HIST" }, map.GetMemberMapsByMemberName("Id").Select(m => m.TableName));
			Assert.Equal(new[] { "ORDER_ID", "HIST_NOTE" }, map.GetMemberMapsByTableName("ORDERS_HIST").Select(m => m.ColumnName));
			// With no table argument the keys come from the root table; naming ORDERS_HIST gives
			// that table's ORDER_ID instead.
			Assert.Equal(new[] { "ID" }, map.GetPrimaryKeyMemberMaps().Select(m => m.ColumnName));
			Assert.Equal(new[] { "ORDER_ID" }, map.GetPrimaryKeyMemberMaps("ORDERS_HIST").Select(m => m.ColumnName));
			// Only root-table columns are read back; the history table is not among the read
			// members.
			Assert.All(map.GetReadTableMemberMaps(), m => Assert.Equal("ORDERS", m.TableName));
			Assert.Equal(typeof(OrderLine[]), map.ObjectReferences[0].Type);
		}

		[Fact]
		public void MissingMapOrUnknownMemberThrows()
		{
			// Both failures surface as ORMetadataException from the lookup itself rather than as a
			// null map.
			Assert.Throws<ORMetadataException>(() => ORMetadataServer.GetClassToDbMap(typeof(Unmapped)));
			Assert.Throws<ORMetadataException>(() => ORMetadataServer.GetClassToDbMap(typeof(BadMember)));
		}

		[Fact]
		public void MemberMapsCanBeReplaced()
		{
			ClassToDbMap map = new ClassToDbMap();
			MemberToColumnMap memberMap = new MemberToColumnMap();
			memberMap.TableName = "ORDERS";
			memberMap.ColumnName = "NAME";
			map.MemberToColumnMaps = new MemberToColumnMap[] { memberMap };
			// Assigning the same array a second time must neither throw nor duplicate entries, and
			// the lookup still returns the one instance.
			map.MemberToColumnMaps = new MemberToColumnMap[] { memberMap };

			Assert.Same(memberMap, map.GetMemberMapByColumnName("NAME", "ORDERS"));
		}
	}
}
