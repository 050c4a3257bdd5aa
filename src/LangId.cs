/*
 * Lists six language codes; OO comes first, so it holds value 0.
 */
using UnityEngine;

public enum LangId
{
    OO,
    EN,
    FR,
    DE,
    IT,
    ES
}
