/*
 * Tests BereichUberl.GibUeberlagerten, which takes two arrays of Bereich segments and a tolerance
 * and returns their overlay as BereichUberl segments, read through L_Anf and L_End. Most input
 * pairs are only passed through the call, so those cases check just that it returns without
 * throwing. The h and hh cases assert the exact segment boundaries expected. Every call uses a
 * tolerance of 0.0001.
 */
using NUnit.Framework;
using System.Windows.Forms;

namespace Ixlavio.Isokorb.Berechnung
{
	class IKBerTESTS
	{
		/// <summary>
		/// Test laengsSt
		/// </summary>
		[TestFixture]
		public class TESTLaengSt
		{
			/// <summary>
			/// Ls1 and Ls2 both cover 0 to 4 but split at 2 and at 3, so their overlay has to break
			/// at both points.
			/// </summary>
			Bereich[] Ls1 = { new Bereich(0, 2), new Bereich(2, 4) };
			Bereich[] Ls2 = { new Bereich(0, 3), new Bereich(3, 4) };

			Bereich[] Ls3 = new Bereich[3]
							{ new Bereich(-1.000003, 0),
							  new Bereich(0, 23.502),
							  new Bereich(23.5, 58) };
			
			Bereich[] Ls4 = new Bereich[3]
							{ new Bereich(-1, 0),
							  new Bereich(0.999999, 22.9998),
							  new Bereich(23, 58) };

			Bereich[] Ls5 = { new Bereich(2, 3), new Bereich(3, 4) };
			
			Bereich[] Ls6 = { new Bereich(2, 3), new Bereich(3, 4) };

			Bereich[] Ls7 = { new Bereich(2, 8) };

			/// <summary>
			/// Segment edges here differ by 0.0001 or less, such as 3 against 3.0001 and 4 against
			/// 3.999999, which probes how the tolerance treats nearly coincident points.
			/// </summary>
			Bereich[] Ls8 = { new Bereich(2, 3), new Bereich(3.0001, 4), new Bereich(3.999999, 8) };

			Bereich[] Ls9 = { new Bereich(2, 3.99), new Bereich(3.99, 8) };

			Bereich[] Ls10 = { new Bereich(2, 3), new Bereich(3.0001, 4), new Bereich(3.999999, 8) };

			Bereich[] Ls11 = { new Bereich(2, 2.03), new Bereich(2.0299, 3.99), new Bereich(3.99, 8) };

			Bereich[] Ls12 = { new Bereich(2, 3), new Bereich(3.0001, 4), new Bereich(3.999999, 8) };
			
			[Test]
			public void Uberlagern()
			{
				// These results are not asserted, so the test only requires these calls to return.
				BereichUberl[] l05204ueberlagert = BereichUberl.GibUeberlagerten(Ls1, Ls2, 0.0001);

				BereichUberl[] LsX = BereichUberl.GibUeberlagerten(Ls3, Ls4, 0.0001);

				BereichUberl[] Ls05 = BereichUberl.GibUeberlagerten(Ls5, Ls6, 0.0001);
				BereichUberl[] Ls06 = BereichUberl.GibUeberlagerten(Ls7, Ls8, 0.0001);
				BereichUberl[] Ls07 = BereichUberl.GibUeberlagerten(Ls9, Ls10, 0.0001);
				BereichUberl[] Ls08 = BereichUberl.GibUeberlagerten(Ls11, Ls12, 0.0001);

                ////////////////////////////////////////////////////////////////////
                ///    gleitununs Punkt Vergleich                                ///
                ////////////////////////////////////////////////////////////////////
                Bereich[] h1 = { new Bereich(1.999999, 4), new Bereich(4, 7.96), new Bereich(7.9600002, 8) };
                Bereich[] h2 = { new Bereich(2, 3), new Bereich(3.0001, 4), new Bereich(3.999999, 8) };
                // The h2 edges 3.0001 and 3.999999 and the h1 edge 7.9600002 lie within 0.0001 of
                // 3, 4 and 7.96. The asserts below expect them to be absorbed rather than to form
                // extra segments.
                BereichUberl[] h = BereichUberl.GibUeberlagerten(h1, h2, 0.0001);

                // The seven expected segments are the short piece from 1.999999 to 2 at h1's
                // start, then 2-3, 3-4, a zero-length 4-4, 4-7.96, 7.96-8 and a zero-length 8-8.
                NUnit.Framework.Assert.AreEqual(7, h.Length);
                NUnit.Framework.Assert.AreEqual(1.999999, h[0].L_Anf);
                NUnit.Framework.Assert.AreEqual(2, h[0].L_End);
                NUnit.Framework.Assert.AreEqual(2, h[1].L_Anf);
                NUnit.Framework.Assert.AreEqual(3, h[1].L_End);
                NUnit.Framework.Assert.AreEqual(3, h[2].L_Anf);
                NUnit.Framework.Assert.AreEqual(4, h[2].L_End);
                // The zero-length segments at 4 and at 8 are expected to be kept, not dropped.
                NUnit.Framework.Assert.AreEqual(4, h[3].L_Anf);
                NUnit.Framework.Assert.AreEqual(4, h[3].L_End);
                NUnit.Framework.Assert.AreEqual(4, h[4].L_Anf);
                NUnit.Framework.Assert.AreEqual(7.96, h[4].L_End);
                NUnit.Framework.Assert.AreEqual(7.96, h[5].L_Anf);
                NUnit.Framework.Assert.AreEqual(8, h[5].L_End);
                NUnit.Framework.Assert.AreEqual(8, h[6].L_Anf);
                NUnit.Framework.Assert.AreEqual(8, h[6].L_End);
                ////////////////////////////////////////////////////////
                Bereich[] hh1 = { new Bereich(2, 4.11), new Bereich(4.11, 8) };
                // hh2 holds the degenerate segments 2-2 and two 8-8 entries, which checks that
                // zero-length input pieces survive the overlay.
                Bereich[] hh2 = { new Bereich(2, 2), new Bereich(2, 8), new Bereich(8, 8), new Bereich(8, 8) };
                BereichUberl[] hh = BereichUberl.GibUeberlagerten(hh1, hh2, 0.0001);
                // The expected order is two 2-2 segments, then 2-4.11 and 4.11-8 from hh1's split,
                // then three 8-8 segments. Only these seven entries are checked, not the array
                // length.
                NUnit.Framework.Assert.AreEqual(2, hh[0].L_Anf);
                NUnit.Framework.Assert.AreEqual(2, hh[0].L_End);
                NUnit.Framework.Assert.AreEqual(2, hh[1].L_Anf);
                NUnit.Framework.Assert.AreEqual(2, hh[1].L_End);
                NUnit.Framework.Assert.AreEqual(2, hh[2].L_Anf);
                NUnit.Framework.Assert.AreEqual(4.11, hh[2].L_End);
                NUnit.Framework.Assert.AreEqual(4.11, hh[3].L_Anf);
                NUnit.Framework.Assert.AreEqual(8, hh[3].L_End);
                NUnit.Framework.Assert.AreEqual(8, hh[4].L_Anf);
                NUnit.Framework.Assert.AreEqual(8, hh[4].L_End);
                NUnit.Framework.Assert.AreEqual(8, hh[5].L_Anf);
                NUnit.Framework.Assert.AreEqual(8, hh[5].L_End);
                NUnit.Framework.Assert.AreEqual(8, hh[6].L_Anf);
                NUnit.Framework.Assert.AreEqual(8, hh[6].L_End);


                // Es1 ends at 3.9999999999996, within the tolerance of Es2's end at 4. This call
                // has no asserts either.
                Bereich[] Es1 = new Bereich[3] 
					{ new Bereich(0, 1), 
					  new Bereich(1, 2.6659999999999), 
                      new Bereich(2.6659999999999, 3.9999999999996) };
                Bereich[] Es2 = { new Bereich(0, 4) };
                BereichUberl[] ls06 = BereichUberl.GibUeberlagerten(Es1, Es2, 0.0001);

            }
		}
	}
}
