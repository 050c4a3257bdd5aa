/*
 * Holds the game's UI text for five languages and picks one string by position from the currently
 * selected language. Start fills five parallel lists, one row per call group, so the same index
 * gives the same text in every language. GetTextById reads the shared static lang and turns a
 * TextId into a list index through GetHashCode. The private OnClick methods change that shared
 * value, and every later lookup uses the new language. Until one of them runs after Start, lookups
 * return the id's own name rather than list text.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lang : MonoBehaviour
{


    /// <summary>
    /// Shared by all callers through the static field. Start sets it to LangId.OO, which no case in
    /// GetTextById matches, so that value means "no language chosen yet".
    /// </summary>
    public static LangId lang;

    /// <summary>
    /// Five parallel lists, one per language, indexed by the same position. They stay null until
    /// Start runs, so a lookup for EN, FR, DE, IT or ES before then fails on a null list. Each row
    /// in Start adds one entry to every list so that their lengths stay equal.
    /// </summary>
    private static List<string> idsEn;
    private static List<string> idsFr;
    private static List<string> idsDe;
    private static List<string> idsIt;
    private static List<string> idsEs;

    /// <summary>
    /// Returns the shared language value as it stands. Right after Start this is LangId.OO, until
    /// an OnClick method changes it.
    /// </summary>
    public static LangId GetCurrentLang()
    {
        return lang;
    }

    void Awake()
    {
        // Keeps this object alive across scene loads. Any other Lang instance whose Start runs
        // would rebuild the lists and set lang back to OO.
        DontDestroyOnLoad(this.transform.gameObject);
    }

    void Start()
    {
        // Resets the language on every Start, so a choice made before this point is lost.
        lang = LangId.OO;

        // New lists replace any earlier ones, so rows are never appended twice to the same list.
        idsEn = new List<string>();
        idsFr = new List<string>();
        idsDe = new List<string>();
        idsIt = new List<string>();
        idsEs = new List<string>();

        // Row order is the lookup key: this row is index 0, CREDITS is 1, BACK is 2, and so on.
        // Inserting, removing or moving a row shifts every later index and breaks the match with
        // TextId values. Empty strings in the DE, IT and ES lists are returned as they are, so
        // those languages show blank text for such rows.
        idsEn.Add("SOUND"); idsFr.Add("SON"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("CREDITS"); idsFr.Add("CREDITS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("BACK"); idsFr.Add("RETOUR"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("RANGE SELECTION"); idsFr.Add("CHOIX DE GAMME"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");

        // Counting continues without gaps across blank source lines: TRANSPORT is index 4 and
        // DELIVERY index 7.
        idsEn.Add("TRANSPORT"); idsFr.Add("LONGUE DISTANCE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("HEAVY CONSTRUCTION"); idsFr.Add("CONSTRUCTION LOURDE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("CONSTRUCTION"); idsFr.Add("CONSTRUCTION"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("DELIVERY"); idsFr.Add("DISTRIBUTION"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");

        idsEn.Add("PREVIOUS"); idsFr.Add("PRECEDENT"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");

        idsEn.Add("CUSTOMIZE"); idsFr.Add("PERSONALISER"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("ACCELERATION"); idsFr.Add("ACCELERATION"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("BRAKING"); idsFr.Add("FREINAGE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("ALERTS"); idsFr.Add("ALERTES"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("OPTIONS"); idsFr.Add("OPTIONS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");

        // PLAY is index 14. Text may repeat in later rows, as TRY AGAIN does at index 31. Lookup
        // goes by position only, so each copy is reached by its own index.
        idsEn.Add("PLAY"); idsFr.Add("JOUEZ"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("CONTINUE"); idsFr.Add("CONTINUER"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("TRY AGAIN"); idsFr.Add("REJOUER"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("DISABLE SOUND"); idsFr.Add("DESACTIVER SON"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("ENABLE SOUND"); idsFr.Add("ACTIVER SON"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("BACK TO MENU"); idsFr.Add("RETOUR AU MENU"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");

        idsEn.Add("SCORE"); idsFr.Add("SCORE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("YOUR SCORE"); idsFr.Add("VOTRE SCORE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("SHARE"); idsFr.Add("PARTAGER"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");

        idsEn.Add("TOTAL TIME"); idsFr.Add("TEMPS TOTAL"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("AVERAGE SPEED"); idsFr.Add("VITESSE MOYENNE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("RUBBLE KEPT"); idsFr.Add("GRAVAS GARDES"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("AVERAGE CONSUMPTION"); idsFr.Add("CONSO MOYENNE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");

        // Index 27. Its English text matches index 7, but French differs (DISTRIBUTION there,
        // LIVRAISONS here), so the two indices are not interchangeable.
        idsEn.Add("DELIVERY"); idsFr.Add("LIVRAISONS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("PACKAGES"); idsFr.Add("COLIS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("RUBBLES"); idsFr.Add("GRAVAS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("DELIVERED PACKAGES"); idsFr.Add("COLIS LIVRES"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("TRY AGAIN"); idsFr.Add("RECOMMENCER"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("NEXT"); idsFr.Add("SUIVANT"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("RANKING"); idsFr.Add("CLASSEMENT"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("SHARING CHOICE"); idsFr.Add("CHOIX DU MODE DE PARTAGE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("CONNECTION"); idsFr.Add("CONNEXION"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("NICKNAME"); idsFr.Add("PSEUDO"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("GAME OVER"); idsFr.Add("ECHEC DE LA PARTIE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("YOU HAVE RIDE TOO FAST"); idsFr.Add("VOUS AVEZ ROULE TROP VITE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("YOU'VE WENT THROUGH A RED LIGHT"); idsFr.Add("VOUS N'AVEZ PAS RESPECTE LE FEU ROUGE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("YOU'VE LOST ALL THE RUBBLE"); idsFr.Add("VOUS AVEZ PERDU TOUS LES GRAVAS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("YOU'VE WENT THROUGH A STOP"); idsFr.Add("VOUS AVEZ GRILLE UN STOP"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("YOU'VE CAUSED AN ACCIDENT"); idsFr.Add("VOUS AVEZ CAUSE UN ACCIDENT"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("DISCONNECT"); idsFr.Add("DECONNEXION"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        // Index 44 is empty in all five lists. The row still counts, so VALIDATE lands at 45 and
        // the rows after it keep their positions.
        idsEn.Add(""); idsFr.Add(""); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("VALIDATE"); idsFr.Add("VALIDER"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("COLORS"); idsFr.Add("COULEURS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("PLEASE CHECK YOUR INTERNET CONNECTION"); idsFr.Add("VEUILLEZ VERIFIER VOTRE CONNEXION INTERNET"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("YOUR SCORE HAS BEEN PUBLISHED"); idsFr.Add("VOTRE SCORE A BIEN ETE PUBLIE"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");


        // From here, index 49, the rows carry text in all five languages, up to index 66. After
        // that, DE, IT and ES go back to empty strings.
        idsEn.Add("UPS AND DOWNS"); idsFr.Add("DES HAUTS ET DES BAS"); idsDe.Add("HINAUF UND HINAB"); idsIt.Add("GLI ALTI E I BASSI"); idsEs.Add("SUBIDAS Y BAJADAS");
        idsEn.Add("Manage fuel consumption uphill and downhill"); idsFr.Add("Gérer sa consommation dans une montée et une descente"); idsDe.Add("Den Verbrauch auf Steigungen und im Gefälle steuern"); idsIt.Add("Gestire i consumi in salita e in discesa"); idsEs.Add("Controlar el consumo en las subidas y las bajadas");
        idsEn.Add("TRAFFIC LIGHTS"); idsFr.Add("FEUX TRICOLORES"); idsDe.Add("AMPELN"); idsIt.Add("SEMAFORI"); idsEs.Add("SEMÁFOROS");
        idsEn.Add("Anticipate traffic lights"); idsFr.Add("Anticiper les feux tricolores"); idsDe.Add("Ampeln vorausschauend anfahren"); idsIt.Add("Precedere i colori del semaforo"); idsEs.Add("Anticiparse a los semáforos");
        idsEn.Add("SLOW URBAN TRAFFIC"); idsFr.Add("RALENTISSEMENTS URBAINS"); idsDe.Add("STOCKUNGEN IM STADTVERKEHR"); idsIt.Add("RALLENTAMENTI URBANI"); idsEs.Add("RALENTIZACIÓN URBANA");
        idsEn.Add("Anticipate slowing due to heavy traffic"); idsFr.Add("Anticiper les ralentissements dus à un trafic dense"); idsDe.Add("Mit Stockungen bei dichtem Verkehr rechnen"); idsIt.Add("Anticipare i rallentamenti causati da un traffico intenso"); idsEs.Add("Anticiparse a las situaciones de ralentización provocadas por la densidad del tráfico");
        // Index 55 has the same text in every language, yet it still needs one entry per list to
        // keep the lists aligned.
        idsEn.Add("SOFT CRUISE CONTROL"); idsFr.Add("SOFT CRUISE CONTROL"); idsDe.Add("SOFT CRUISE CONTROL"); idsIt.Add("SOFT CRUISE CONTROL"); idsEs.Add("SOFT CRUISE CONTROL");
        idsEn.Add("Use of the Soft Cruise Control in association with the Optiroll system"); idsFr.Add("Utilisation du Soft Cruise Control couplé au système Optiroll"); idsDe.Add("Verwendung des mit dem Optiroll-System verknüpften Soft Cruise Control"); idsIt.Add("Utilizzo del Soft Cruise Control abbinato al sistema Optiroll"); idsEs.Add("Utilización del Soft Cruise Control acoplado al sistema Optiroll");

        idsEn.Add("UPHILL"); idsFr.Add("MONTÉE"); idsDe.Add("STEIGUNG"); idsIt.Add("SALITA"); idsEs.Add("SUBIDA");
        idsEn.Add("Anticipate braking uphill"); idsFr.Add("Anticiper un freinage en montée"); idsDe.Add("Bremssituationen auf Steigungen frühzeitig erkennen"); idsIt.Add("Anticipare una frenata in salita"); idsEs.Add("Anticiparse a un frenado en una subida");
        idsEn.Add("DOWNHILL"); idsFr.Add("DESCENTE"); idsDe.Add("GEFÄLLE"); idsIt.Add("DISCESA"); idsEs.Add("BAJADA");
        idsEn.Add("Anticipate braking downhill"); idsFr.Add("Anticiper un freinage en descente"); idsDe.Add("Bremssituationen auf Gefällen frühzeitig erkennen"); idsIt.Add("Anticipare una frenata in discesa"); idsEs.Add("Anticiparse a un frenado en una bajada");

        idsEn.Add("RETURN TO URBAN AREAS"); idsFr.Add("RETOUR EN ZONE URBAINE"); idsDe.Add("ZURÜCK IN DEN STADTBEREICH"); idsIt.Add("RIENTRO IN ZONA URBANA"); idsEs.Add("RETORNO A ZONA URBANA");
        idsEn.Add("Put Fuel Eco principles into practice in urban areas"); idsFr.Add("Mise en pratique des notions Fuel Eco en zone urbaine"); idsDe.Add("Kraftstoffsparende Praktiken im Stadtbereich einsetzen"); idsIt.Add("Applicazione delle nozioni Fuel Eco in zona urbana"); idsEs.Add("Aplicación de los conocimientos de ahorro de combustible en zonas urbanas");

        idsEn.Add("RETURN TO SECONDARY ROADS"); idsFr.Add("RETOUR  SUR LES RESEAUX SECONDAIRES"); idsDe.Add("ZURÜCK AUF NEBENSTRASSEN"); idsIt.Add("RIENTRO SULLE RETI SECONDARIE"); idsEs.Add("RETORNO A CARRETERA SECUNDARIA");
        idsEn.Add("Put Fuel Eco principles into practice on secondary roads"); idsFr.Add("Mise en pratique des notions Fuel Eco sur les réseaux secondaires"); idsDe.Add("Kraftstoffsparende Praktiken auf Nebenstraßen einsetzen"); idsIt.Add("Applicazione delle nozioni Fuel Eco sulle reti secondarie"); idsEs.Add("Aplicación de los conocimientos de ahorro de combustible en carreteras secundarias");

        idsEn.Add("READY TO HIT THE ROAD?"); idsFr.Add("PRET À PRENDRE LA ROUTE ?"); idsDe.Add("BEREIT ZUM LOSFAHREN?"); idsIt.Add("PRONTI A METTERVI IN STRADA?"); idsEs.Add("¿A PUNTO PARA SALIR A LA CARRETERA?");
        idsEn.Add("Practise on mixed road types"); idsFr.Add("Mise en pratique sur un parcours mixte"); idsDe.Add("Die Praktiken bei wechselnden Straßentypen einsetzen"); idsIt.Add("Applicazione su un percorso misto"); idsEs.Add("Aplicación en un itinerario mixto");

        // Index 67 is a heading followed by LEVEL 1 to LEVEL 10 at indices 68 to 77.
        idsEn.Add("MAKE YOUR DELIVERY ON THE RIGHT PLACE"); idsFr.Add("FAITES VOS LIVRAISONS AUX BONS ENDROITS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 1"); idsFr.Add("NIVEAU 1"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 2"); idsFr.Add("NIVEAU 2"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 3"); idsFr.Add("NIVEAU 3"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 4"); idsFr.Add("NIVEAU 4"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 5"); idsFr.Add("NIVEAU 5"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 6"); idsFr.Add("NIVEAU 6"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 7"); idsFr.Add("NIVEAU 7"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 8"); idsFr.Add("NIVEAU 8"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 9"); idsFr.Add("NIVEAU 9"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 10"); idsFr.Add("NIVEAU 10"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");

        // Index 78 starts a heading with LEVEL 1 to LEVEL 5 at 79 to 83. The block at 139 repeats
        // the same text at indices 84 to 89. Each list ends with 90 entries, so valid indices run
        // from 0 to 89.
        idsEn.Add("BECAREFULL TO NOT LOOSE YOUR RUBBLES"); idsFr.Add("FAITES ATTENTION DE NE PAS PERDRE VOS GRAVAS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 1"); idsFr.Add("NIVEAU 1"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 2"); idsFr.Add("NIVEAU 2"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 3"); idsFr.Add("NIVEAU 3"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 4"); idsFr.Add("NIVEAU 4"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 5"); idsFr.Add("NIVEAU 5"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");



        idsEn.Add("BECAREFULL TO NOT LOOSE YOUR RUBBLES"); idsFr.Add("FAITES ATTENTION DE NE PAS PERDRE VOS GRAVAS"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 1"); idsFr.Add("NIVEAU 1"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 2"); idsFr.Add("NIVEAU 2"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 3"); idsFr.Add("NIVEAU 3"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 4"); idsFr.Add("NIVEAU 4"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
        idsEn.Add("LEVEL 5"); idsFr.Add("NIVEAU 5"); idsDe.Add(""); idsIt.Add(""); idsEs.Add("");
    }

    /// <summary>
    /// Picks the list for the shared lang and indexes it with id.GetHashCode(). For example, with
    /// lang set to FR, an id whose hash code is 2 returns "RETOUR", and with EN it returns "BACK".
    /// A hash code below 0 or above 89 throws from the List indexer instead of returning text. The
    /// caller must also wait until Start has built the lists.
    /// </summary>
    public static string GetTextById(TextId id)
    {
        switch (lang)
        {
            // Each language case uses the same index, which works because every row in Start added
            // one entry to all five lists.
            case LangId.EN: return idsEn[id.GetHashCode()];
            case LangId.FR: return idsFr[id.GetHashCode()];
            case LangId.DE: return idsDe[id.GetHashCode()];
            case LangId.IT: return idsIt[id.GetHashCode()];
            case LangId.ES: return idsEs[id.GetHashCode()];
            // Covers LangId.OO and any other unmatched value. It returns the id's name through
            // ToString and does not touch the lists, so it works even before Start has filled
            // them.
            default: return id.ToString();
        }
    }

    /// <summary>
    /// Sets the shared language to English. The lists are not touched, so the next GetTextById call
    /// from any script returns English text. A later Start on any Lang instance sets lang back to
    /// OO.
    /// </summary>
    private void OnClickEN()
    {
        lang = LangId.EN;
    }

    /// <summary>
    /// Same as OnClickEN but selects the French list, which has text in every row except the empty
    /// index 44.
    /// </summary>
    private void OnClickFR()
    {
        lang = LangId.FR;
    }

    /// <summary>
    /// Selects German. Only indices 49 to 66 have German text, so the other lookups return empty
    /// strings, not English or the id name.
    /// </summary>
    private void OnClickDE()
    {
        lang = LangId.DE;
    }

    /// <summary>
    /// Selects Italian. As with German, only indices 49 to 66 are filled and the rest return empty
    /// strings.
    /// </summary>
    private void OnClickIT()
    {
        lang = LangId.IT;
    }

    /// <summary>
    /// Selects Spanish. As with German and Italian, only indices 49 to 66 hold text.
    /// </summary>
    private void OnClickES()
    {
        lang = LangId.ES;
    }

}
