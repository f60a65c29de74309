/*
 * Holds one planet's named surface features and their categories, loaded from binary data by
 * LoadAtlas. After loading, each category's index list holds the array positions of the features
 * whose kind equals that category's index. The in-category accessors use these lists to map a
 * position inside a category to a feature. Label draw sizes are derived from each feature's real
 * size relative to the planet radius. Most accessors index the arrays directly and need a
 * successful LoadAtlas first.
 */
using UnityEngine;
namespace Evrerel.Sky.Atlas
{
    public class PlanetAtlas
    {
        private FeatureData[] _data;
        private Category[] _catData;
        public PlanetAtlas()
        {        }

        public int CategoriesCount
        {
            get
            {
                return _catData.Length;
            }
        }

        public int FeatureDataCount
        {
            get
            {
                return _data.Length;
            }
        }

        public int GetItemsCountInCategory(int index)
        {
            return _catData[index].fdIndexes.Count;
        }

        public FeatureData GetFeatureDataByIndex(int index)
        {
            return _data[index];
        }

        public FeatureData GetFeatureDataByIndexInCategory(int index, int catIndex)
        {
            int dataIndex = _catData[catIndex].fdIndexes[index];
            return GetFeatureDataByIndex(dataIndex);
        }

        public int GetItemIndexByIndexInCategory(int index, int catIndex)
        {
            return _catData[catIndex].fdIndexes[index];
        }

        public Category GetCategoryByIndex(int index)
        {
            return _catData[index];
        }

        /// <summary>
        /// Returns the first exact name match, or a new FeatureData when none matches.
        /// </summary>
        public FeatureData GetFeatureDataByName(string name)
        {
            for (int i = 0; i != _data.Length; i++)
            {
                if (_data[i].name == name)
                    return _data[i];
            }
            return new FeatureData();
        }

        public void LoadAtlas(string planetName, float planetRadius)
        {
            try
            {
                LocationConverter.LoadDataBinary(planetName, out _data, out _catData);
                for (int i = 0; i < _data.Length; i++)
                {
                    // A feature's kind is used directly as a category index, so it must lie within
                    // the category array.
                    _catData[_data[i].kind].fdIndexes.Add(i);
                }
                // planetRadius is multiplied by the Earth radius in km, so it is given in Earth
                // radii; e.g. 0.5 means half of EarthRadiusKM.
                UpdateLabelSize((float)(planetRadius * Astronomy.AstroConstants.EarthRadiusKM));
            }
            catch (System.IO.FileLoadException e)
            {
                // Only FileLoadException is caught; other exceptions from loading reach the
                // caller.
                Debug.Log("ERROR: LoadAtlas FileNotLoaded with exception" + e);
            }
        }

        public void UpdateLabelSize(float planetRadiusKM)
        {
            for (int i = 0; i < _data.Length; i++)
            {
                // Draw size is the real size as a fraction of the planet radius, floored at 0.005;
                // e.g. 100 km on a 6371 km planet gives about 0.0157.
                _data[i].drawSize = Mathf.Max(0.005f, _data[i].realSize / planetRadiusKM);
            }
        }

        public void GetLocationCoordinates(string place, out Vector3 locationCoordinates)
        {
            // Stays zero when no atlas is loaded or no feature has exactly that name.
            locationCoordinates = Vector3.zero;
            for (int i = 0; _data != null && i != _data.Length; i++)
            {
                if (_data[i].name == place)
                {
                    locationCoordinates = _data[i].loc; 
                    return;
                }
            }
        }
    }
}
