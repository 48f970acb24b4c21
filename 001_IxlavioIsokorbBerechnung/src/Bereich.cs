namespace Ixlavio.Isokorb.Berechnung
{
	/// <summary>
	/// Ein Längenbereich von L_Anf bis L_End
	/// </summary>
	public class Bereich
	{
		public double L_Anf { get; private set; }
		public double L_End { get; private set; }

		public Bereich(double anfang, double ende)
		{
			L_Anf = anfang;
			L_End = ende;
		}
	}
}
