/*
 * Holds an army's board text, description and qq number from an S2C_QQInfo message. The
 * constructor starts the strings as empty rather than null, so they can be used before Parse runs.
 */
using ixtador;
using UnityEngine;

public class ArmyMessage
{
    public int		m_armyID;
    public string	m_board;
    public string	m_des;
    public int		m_qq;

    public ArmyMessage()
    {
        m_armyID = 0;
        m_board = string.Empty;
        m_des = string.Empty;
        m_qq = 0;
    }

    public void Parse(S2C_QQInfo info)
    {
        m_armyID = info.armyID;
        m_board = info.board;
        m_des = info.des;
        m_qq = info.qq;
    }
}
