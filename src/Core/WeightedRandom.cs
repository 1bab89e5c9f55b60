/*
 * Picks one of several outputs at random, with probability proportional to each output's weight.
 * It does this by drawing a number up to the total weight and walking the entries in insertion
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.Core
{
	public class WeightedRandom<OUTPUT_TYPE>
	{
		private class Entry
		{
			public float 		m_Weight;
			public OUTPUT_TYPE	m_OutputType;
		}

		private float 			m_AccumulatedWeight;
		private List<Entry>		m_EntryList;

		/// <summary>
		/// a_Capacity only presizes the list; more entries than this can still be added.
		/// </summary>
		public WeightedRandom(int a_Capacity)
		{
			m_EntryList 		= new List< Entry >(a_Capacity);
		}

		public void AddEntry(float a_Weight, OUTPUT_TYPE a_OutputType)
		{
			Entry entry 	= new Entry();
			entry.m_Weight 	= a_Weight;
			entry.m_OutputType 	= a_OutputType;
			m_EntryList.Add(entry);

			m_AccumulatedWeight += a_Weight;
		}

		public OUTPUT_TYPE GetRandom()
        {
            // Each weight is subtracted in turn until the remainder reaches zero. With weights 1
            // and 3, the total is 4; a draw of 2.5 gives 2.5 - 1 = 1.5, then 1.5 - 3 = -1.5, so
            // the second entry wins. A draw of 0 picks the first entry, and an empty list returns
            // default(OUTPUT_TYPE).
            float random    = UnityEngine.Random.Range(0.0f, m_AccumulatedWeight);
			OUTPUT_TYPE output = default(OUTPUT_TYPE);
            foreach (Entry entry in m_EntryList)
            {
                random -= entry.m_Weight;
                if (random <= 0)
                {
					output = entry.m_OutputType;
                    break;
                }
            }

            return output;
        }
	}
}
