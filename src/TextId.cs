/*
 * Lists text identifiers as an enum whose implicit values count up from zero, so each member's
 * integer is its position in the list, and the existing comments mark every fifth one.
 */
using UnityEngine;

public enum TextId
{
    // 0
    Son,
    /// <summary>
    /// Inserting or removing a member shifts the value of every member after it and puts the
    /// five-step marker comments out of step.
    /// </summary>
    Credits,
    Retour,
    ChoixGamme,
    LongueDistance,

    // 5
    ConstructionLourde,
    Construction,
    Distribution,
    Precedent,
    Customiser,

    // 10
    Acceleration,
    Freinage,
    Alertes,
    Options,
    Jouez,

    // 15
    Continuer,
    Recommencer,
    DesactiverSon,
    ActiverSon,
    RetourMenu,

    // 20
    Score,
    VotreScore,
    Partager,
    TempsTotal,
    VitesseMoyenne,

    // 25
    GravatsGardes,
    ConsoMoyenne,
    Livraisons,
    Colis,
    Gravats,

    // 30
    ColisLivres,
    Rejouer,
    Suivant,
    Classement,
    ChoixModePartage,

    // 35
    Connexion,
    Pseudo,
    EchecPartie,
    FailVitesse,
    FailFeu,

    // 40
    FailGravats,
    FailStop,
    FailAccident,
    Deconnexion,
    FacebookMessage,

    // 45
    Valider,
    Couleurs,
    AlerteInternet,
    AlertePartage,
    /// <summary>
    /// Valider is 45, so TitreLevel101 is 49 and DescriptionLevel101 is 50.
    /// </summary>
    TitreLevel101,

    // 50
    DescriptionLevel101,
    TitreLevel102,
    DescriptionLevel102,
    TitreLevel103,
    DescriptionLevel103,

    // 55
    TitreLevel104,
    DescriptionLevel104,
    TitreLevel105,
    DescriptionLevel105,
    TitreLevel106,

    // 60
    DescriptionLevel106,
    TitreLevel107,
    DescriptionLevel107,
    TitreLevel108,
    DescriptionLevel108,

    // 65
    TitreLevel109,
    DescriptionLevel109,
    /// <summary>
    /// From here the pattern changes: one shared description comes before the level 2 titles, as
    /// DescriptionLevel3 and DescriptionLevel4 do for theirs.
    /// </summary>
    DescriptionLevel2,
    TitreLevel201,
    TitreLevel202,

    // 70
    TitreLevel203,
    TitreLevel204,
    TitreLevel205,
    TitreLevel206,
    TitreLevel207,

    // 75
    TitreLevel208,
    TitreLevel209,
    TitreLevel210,
    DescriptionLevel3,
    TitreLevel301,

    // 80
    TitreLevel302,
    TitreLevel303,
    TitreLevel304,
    TitreLevel305,
    DescriptionLevel4,

    // 85
    TitreLevel401,
    TitreLevel402,
    TitreLevel403,
    TitreLevel404,
    TitreLevel405,
}
