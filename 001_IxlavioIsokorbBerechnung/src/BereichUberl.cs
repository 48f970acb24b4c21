using System.Collections.Generic;

namespace Ixlavio.Isokorb.Berechnung
{
	/// <summary>
	/// Ein Stück der Überlagerung zweier Bereichslisten
	/// </summary>
	public class BereichUberl : Bereich
	{
		public BereichUberl(double anfang, double ende) : base(anfang, ende) { }

		/// <summary>
		/// Überlagert zwei Bereichslisten: die Grenzen beider Listen werden aufsteigend gemischt,
		/// je zwei benachbarte Grenzen ergeben ein Stück. Gleiche Grenzen ergeben Stücke der Länge 0.
		/// </summary>
		public static BereichUberl[] GibUeberlagerten(Bereich[] bereiche1, Bereich[] bereiche2, double toleranz)
		{
			List<double> grenzen = GibGrenzen(bereiche1, toleranz);
			grenzen.AddRange(GibGrenzen(bereiche2, toleranz));
			grenzen.Sort();

			List<BereichUberl> stuecke = new List<BereichUberl>();
			for (int i = 0; i + 1 < grenzen.Count; i++)
			{
				stuecke.Add(new BereichUberl(grenzen[i], grenzen[i + 1]));
			}
			return stuecke.ToArray();
		}

		/// <summary>
		/// Anfang des ersten Bereichs und jedes Ende; ein Anfang, der innerhalb der Toleranz
		/// (einschließlich) am vorigen Ende liegt, fällt auf dieses Ende.
		/// </summary>
		static List<double> GibGrenzen(Bereich[] bereiche, double toleranz)
		{
			List<double> grenzen = new List<double>();
			for (int i = 0; i < bereiche.Length; i++)
			{
				double anf = bereiche[i].L_Anf;
				if (i == 0 || anf > bereiche[i - 1].L_End + toleranz || anf < bereiche[i - 1].L_End - toleranz)
					grenzen.Add(anf);
				grenzen.Add(bereiche[i].L_End);
			}
			return grenzen;
		}
	}
}
