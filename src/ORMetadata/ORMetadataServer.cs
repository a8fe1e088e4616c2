/*
 * Supplies the class-to-database map for a type. On the first request it loads the map from an XML
 * repository and keeps it in a static cache keyed by the type's assembly-qualified name. For a
 * type not yet cached, it reads the file named after the type, then fills in the CLR type of each
 * mapped member and object reference by reflection, and only then stores the map. A map that fails
 * any of these checks is never cached, so the next request tries again. The cache and repository
 * are shared by all callers for the life of the process.
 */
using System;
using System.Reflection;
using GALRENO.UniformAppServices;
using LogService = GALRENO.UniformAppServices.LogService;
using GALRENO.UniformAppServices.XmlRepository;
using GALRENO.Persistence.ORMetadata.Configuration;

namespace GALRENO.Persistence.ORMetadata
{
	public class ORMetadataServer
	{
		private const string CLASS2DBMAP_FILESUFFIX = "-ClassToDbMap.xml";
		private static readonly Type m_classMapType = typeof(ClassToDbMap);
	    private static StaticCache m_classToDbMapCache = new StaticCache();
	    /// <summary>
	    /// Read from configuration once, when the class is first used; every map file is read
	    /// through this repository.
	    /// </summary>
	    private static XmlRepository m_classToDbMapRepository  =
            ORMetadataConfigurationLoader.Instance.ORMetadataConfiguration.Repository.Item;

		/// <summary>
		/// The private constructor leaves the static members as the only entry point.
		/// </summary>
		private ORMetadataServer()
		{
		}

		public static ClassToDbMap GetClassToDbMap(Type type)
		{
			// An array type shares its element type's map, so string[] and string resolve to the
			// same cache key and the same file.
			if (type.IsArray)
			{
                type = type.GetElementType();
			}
 
			string mapKey = type.AssemblyQualifiedName;
			
			if (!classToDBMapExists(mapKey))
   			{
				LogService.ProcessScopedLog.Debug("ClassToDBMap for " + mapKey + " not found in cache, attempting to build...");
				ClassToDbMap newClassMap = makeClassToDBMap(type);
    		
				// Checked again after building: if an entry for the key is present by now, the new
				// map is not stored and the cached entry is what the method returns.
				if (!classToDBMapExists(mapKey))
				{
					//Cache the prepared class to db map
                    m_classToDbMapCache.AddObjectToCache(mapKey,newClassMap);
				}
				LogService.ProcessScopedLog.Debug("ClassToDBMap for " + mapKey + " added to cache.");
			}
    
			ClassToDbMap cachedClassMap = (ClassToDbMap)m_classToDbMapCache.GetCachedObject(mapKey);

			return cachedClassMap;    
		}

		private static bool classToDBMapExists(string strKey)
		{
            return m_classToDbMapCache.Hashtable.ContainsKey(strKey);
		}
    
		/// <summary>
		/// A null result from the repository becomes an ORMetadataException. Member types are
		/// resolved before the map is returned, so a wrong member name in the file also throws
		/// here, before anything is cached.
		/// </summary>
		private static ClassToDbMap makeClassToDBMap(Type type)
		{
            string subPath = GenerateClassToDbMapXmlFileName(type);
			ClassToDbMap classMap = (ClassToDbMap)m_classToDbMapRepository.DeserializeObjectFromRepository(subPath,m_classMapType);
  
			if (classMap == null) 
			{
				throw new ORMetadataException("Could not create ClassToDbMap for Type \""+ type.ToString() + "\".");
			}

			loadTypeInformationForClassMapMembers(classMap);

			return classMap;
		}
    
		/// <summary>
		/// Member maps always take their type from the field or property found by name, overwriting
		/// any value. An object reference keeps a Type that is already set and is filled only when
		/// it is null. Type.GetField and Type.GetProperty called with just a name find public
		/// members only, so a mapped non-public member counts as missing and throws.
		/// </summary>
		private static void loadTypeInformationForClassMapMembers(ClassToDbMap classMap)
		{
			Type classType = classMap.Type;
			
			foreach (MemberToColumnMap i_memberMap in classMap.MemberToColumnMaps)
			{
				classType.GetMember(i_memberMap.MemberName);
				switch (i_memberMap.MemberType)
				{
					// fields
					case MemberTypes.Field:
						FieldInfo field = classType.GetField(i_memberMap.MemberName);
						if (field == null)
						{
							throw new ORMetadataException("The field named \"" + i_memberMap.MemberName + "\" does not exist on the type referenced by this ClassToDbMap." );
						}

						i_memberMap.Type = field.FieldType;

						break;
					//Properties
					case MemberTypes.Property:
						PropertyInfo property = classType.GetProperty(i_memberMap.MemberName);
						if ( property == null )
						{
							throw new ORMetadataException("The property named \"" + i_memberMap.MemberName + "\" does not exist on the type referenced by this ClassToDbMap." );
						}

						i_memberMap.Type = property.PropertyType;
    
						break;

				default:
					throw new PersistenceException("Only fields and properties are supported as MemberMaps.");
				}
			}

			foreach (ObjectReference o_objRef in classMap.ObjectReferences)
			{
                switch (o_objRef.MemberType)
				{
					// fields
					case MemberTypes.Field:
						FieldInfo field = classType.GetField(o_objRef.MemberName);
						if (field == null)
						{
							throw new ORMetadataException("The field named \"" + o_objRef.MemberName + "\" does not exist on the type referenced by this ClassToDbMap." );
						}

						if (o_objRef.Type == null)
						{
							o_objRef.Type = field.FieldType;
						}

						break;
						//Properties
					case MemberTypes.Property:
						PropertyInfo property = classType.GetProperty(o_objRef.MemberName);
						if (property == null)
						{
							throw new ORMetadataException("The property named \"" + o_objRef.MemberName + "\" does not exist on the type referenced by this ClassToDbMap." );
						}

						if (o_objRef.Type == null)
						{
							o_objRef.Type = property.PropertyType;
						}

						break;

					default:
						throw new ORMetadataException("Only fields and properties are supported as ObjectReferences.");
				}
			}
		}

        /// <summary>
        /// Example: a type whose FullName is Shop.Order gives Shop.Order-ClassToDbMap.xml. The
        /// assembly is not part of the file name, unlike the cache key.
        /// </summary>
        public static string GenerateClassToDbMapXmlFileName(Type type)
        {
            return  type.FullName + CLASS2DBMAP_FILESUFFIX;
        } 
	}
}
