/*
 * Holds one rest-experience config row, copying its level and exp in Parse.
 */
using UnityEngine;
using ixtador;

public class RestExpData
{
    public int m_level;
    public int m_exp;

    public RestExpData()
    {
    }

    public void Parse(ixtador.RestExpConfig info)
    {
        m_level = info.level;
        m_exp = info.exp;
    }
}
