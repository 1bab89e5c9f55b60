/*
 * Loads compiled static data assets from Unity Resources and turns each into an instance of its
 * data class. GetData and GetAllData build a path from the compiled root and the type's
 * StaticDataPathAttribute folder, plus an asset name for a single asset, and normalise it with
 * FixPath. They then load the TextAsset or assets and pass each to ConstructDataFromTextAsset.
 * That method lets a new instance read itself from the asset bytes. All members are static and
 * keep no state between calls.
 */
using System;
using System.IO;
using DalreDex.Core;
using DalreDex.Core.Serialization;
using UnityEngine;

namespace DalreDex.StaticData
{
    public class StaticDataManager
    {
        /// <summary>
        /// Prefix of every Resources path built here; Resources.Load paths are relative to a
        /// Resources folder.
        /// </summary>
        private const string CompiledDataRootDirectory = "CompiledStaticData/";
        
        public StaticDataManager()
        {
        }

        public static DATA_TYPE GetData<DATA_TYPE>(string a_DataName) where DATA_TYPE : StaticDataStructure, new()
        {
            // Example: for TestData and the name "Foo" this gives
            // "CompiledStaticData/TestData//Foo", which FixPath turns into
            // "CompiledStaticData/TestData/Foo".
            string dataPath = CompiledDataRootDirectory + GetAssetRootPath(typeof(DATA_TYPE)) + a_DataName;
            dataPath = FixPath(dataPath);
            // Resources.Load returns null when nothing is found; the null check in
            // ConstructDataFromTextAsset reports the path.
            TextAsset asset = Resources.Load<TextAsset>(dataPath);
            return ConstructDataFromTextAsset<DATA_TYPE>(asset, dataPath);
        }

        public static DATA_TYPE[] GetAllData<DATA_TYPE>() where DATA_TYPE : StaticDataStructure, new()
        {
            string assetRootPath = CompiledDataRootDirectory + GetAssetRootPath(typeof(DATA_TYPE));
            assetRootPath = FixPath(assetRootPath);
            // Takes every TextAsset in the type's folder, so the result has one object per asset
            // and is empty when the folder has none.
            TextAsset[] assets = Resources.LoadAll<TextAsset>(assetRootPath);
            DATA_TYPE[] data = new DATA_TYPE[assets.Length];
            for (int i = 0; i < assets.Length; ++i)
            {
                // Only the asset's name is at hand here, so error messages from this loop name the
                // asset, not its full path.
                data[i] = ConstructDataFromTextAsset<DATA_TYPE>(assets[i], assets[i].name);
            }
            return data;
        }

        private static DATA_TYPE ConstructDataFromTextAsset<DATA_TYPE>(TextAsset a_Asset, string a_AssetPath) where DATA_TYPE : StaticDataStructure, new()
        {
            Assert.Check(a_Asset != null, "Trying to construct data from a null asset. AssetPath: " + a_AssetPath);
            // The stream reads straight from the asset's bytes and cannot be written; the
            // serializer is put in Read mode so Deserialize fills the new object.
            MemoryStream memStream = new MemoryStream(a_Asset.bytes, writable: false);
            StaticDataSerializer serializer = new StaticDataSerializer(memStream, ESerializerState.Read);
            DATA_TYPE data = new DATA_TYPE();
            try
            {
                data.Deserialize(serializer);
            }
            catch(AssertException e)
            {
                // An AssertException raised while reading is reported again with the asset path
                // and a hint to recompile the compiled data.
                Assert.Fail("There were errors deserializing the static data asset at path " + a_AssetPath + ". Have you tried recompiling the static data assets?\n" + "Exception: " + e.Message);
            }
            return data;
        }

        private static string GetAssetRootPath(Type a_Type)
        {
            // inherit is false, so a path attribute on a base class does not count; the type must
            // carry exactly one of its own.
            StaticDataPathAttribute[] attributes = (StaticDataPathAttribute[])a_Type.GetCustomAttributes(typeof(StaticDataPathAttribute), inherit: false);
            Assert.Check(attributes != null && attributes.Length == 1, "No or multiple static data path attributes defined on type " + a_Type);
            return attributes[0].RootPath;
        }

        private static string FixPath(string a_InputPath)
        {
            string output = a_InputPath;
            while (output.IndexOf('\\') != -1) // Replace back slashes with forward slashes
            {
                output = output.Replace("\\", "/");
            }
            // One Replace pass can leave new doubles, e.g. "a///b" becomes "a//b", so the loop
            // repeats until none remain.
            while (output.Contains("//")) // Remove double slashes
            {
                output = output.Replace("//", "/");
            }
            return output;
        }
    }
}
