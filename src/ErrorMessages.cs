/*
 * Maps an exact low-level error message text to a user-facing Croatian explanation; any text that
 * does not match exactly yields an empty string.
 */
namespace Uvijek
{
	public class ErrorMessages
	{
		public static string Provjeri(string errmsg)
		{
			string poruka = "";
			switch (errmsg)
			{
				case "No connection could be made because the target machine actively refused it":
					poruka = "Baza nije dostupna!";
					break;
				case "the database system is starting up":
					poruka = "Baza se pokreće! \nOvisno o računalu i bazi, pokretanje može potrajati i nekoliko minuta. \nZatvorite program, pa pokušajte ponovno nakon nekoliko trenutaka.";
					break;
			}
			return poruka;
		}
	}
}
