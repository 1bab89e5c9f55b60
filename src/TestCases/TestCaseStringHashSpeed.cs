/*
 * Times three string hashes against each other: CRC32, CRC64 (ECMA) and DBJ2. Each runs five times
 * over one million calls on the same fixed string. Every run gets a fresh stopwatch and logs its
 * elapsed ticks and milliseconds. All fifteen runs execute inside Start, so they finish before the
 * component does anything else.
 */
using DalreDex.Core;
using DalreDex.Utility;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using DamienG.Security.Cryptography;

namespace DalreDex.TestCases
{
    class TestCaseStringHashSpeed : MonoComponent
    {
        // Use this for initialization
        override protected void Start()
        {
            int numTests = 5;
            int iterations = 1000000;
            // The same input is used for every hash, so the timings are comparable.
            string testStr = "nRlC8XvAuOAZKt62C4VVuLfE7TRki8pRbhs8nPqwfpvT58BxssNCVAruHwjY6Kvie6C49doaFDIRWrdFCuExfspZptuyu96ab0Z4";

            //********************************************
            // CRC32
            //********************************************
            byte[] testBytes = Encoding.UTF8.GetBytes(testStr);

            // Each outer pass is one timed sample, giving five log lines per hash.
            for(int j = 0; j < numTests; ++j)
            {
                System.Diagnostics.Stopwatch s = new System.Diagnostics.Stopwatch();
                s.Start();

                // The UTF-8 bytes are encoded once above the loops. CRC32 and CRC64 are therefore
                // timed without the string-to-bytes conversion, while DBJ2 takes the string
                // directly.
                for (int i = 0; i < iterations; ++i)
                {
                    // Test Start
                    uint hash = Crc32.Compute(testBytes);
                    // The result is used inside the loop instead of being discarded.
                    hash++;
                    // Test End
                }
                s.Stop();
                // ElapsedTicks counts in Stopwatch.Frequency units, not TimeSpan ticks.
                Debug.Log("CRC32: Ticks "+ s.ElapsedTicks + " Ms " + s.ElapsedMilliseconds);
            }

            //********************************************
            // CRC64
            //********************************************
            for (int j = 0; j < numTests; ++j)
            {
                System.Diagnostics.Stopwatch s = new System.Diagnostics.Stopwatch();
                s.Start();

                for (int i = 0; i < iterations; ++i)
                {
                    // Test Start
                    ulong hash = Crc64ECMA.Compute(testBytes);
                    hash++;
                    // Test End
                }
                s.Stop();
                Debug.Log("CRC64: Ticks " + s.ElapsedTicks + " Ms " + s.ElapsedMilliseconds);
            }

            //********************************************
            // DBJ2
            //********************************************
            for (int j = 0; j < numTests; ++j)
            {
                System.Diagnostics.Stopwatch s = new System.Diagnostics.Stopwatch();
                s.Start();

                for (int i = 0; i < iterations; ++i)
                {
                    // Test Start
                    int hash = StringHasher.DBJ2(testStr);
                    hash++;
                    // Test End
                }
                s.Stop();
                Debug.Log("DBJ2: Ticks " + s.ElapsedTicks + " Ms " + s.ElapsedMilliseconds);
            }
        }
    }
}
