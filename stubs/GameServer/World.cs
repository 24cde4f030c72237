// Stand-in for the game's servers: the one in-memory world they keep (accounts, characters and what they own).
// Each job's handlers (Handlers/*.cs) add what they keep to these partial classes.
using System;
using System.Collections.Generic;
using System.IO;
using ixtador;

public partial class Account
{
    public string Name;
    public string Password;
    public Character Character;
}

public partial class Character
{
    public int Uid;
    public string Name;
    public int Job;
    public int Level = 1;
    public int Exp;
    public int Stamina = 100;
    public int Money = 1000;
    public int Rmb;
    public int SceneID = World.FIRST_TOWN;
    public Point Position = new Point { x = NO_POSITION, y = NO_POSITION };     // the client puts it at the town's start

    // Takes silver (money) and gold (rmb) for something bought: 0, or (nothing taken) the FailTipConfig code of
    // what is short (World.NOT_ENOUGH_MONEY, World.NOT_ENOUGH_RMB).
    public int Pay(int money, int rmb)
    {
        if (Money < money) return World.NOT_ENOUGH_MONEY;
        if (Rmb < rmb) return World.NOT_ENOUGH_RMB;
        Money -= money;
        Rmb -= rmb;
        return 0;
    }
}

public partial class World
{
    public const int FIRST_TOWN = 10001;

    // Login answers (LoginReturn.errCode).
    public const int HAS_CHARACTER = 1;
    public const int NEW_ACCOUNT = 2;
    public const int WRONG_PASSWORD = SD.AccountLoginFail;   // also for no name

    // Common errors (S2C_CommErrorReturn.errorCode).
    public const int NAME_TAKEN = -1201;
    public const int NOT_ENOUGH_RMB = 2;

    readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
    readonly Dictionary<int, Character> m_characters = new Dictionary<int, Character>();
    int m_nextUid = PlayerManager.PLAYER_MIN + 1;     // the ids the client knows as players' (their pets': the negative)
    int m_nextSession = 1;

    public int NewSessionID() { return m_nextSession++; }

    public Character FindCharacter(int uid)
    {
        Character c;
        return m_characters.TryGetValue(uid, out c) ? c : null;
    }

    public Character FindCharacter(string name)
    {
        foreach (Character c in m_characters.Values)
            if (c.Name == name) return c;
        return null;
    }

    public IEnumerable<Character> Characters { get { return m_characters.Values; } }

    // An account by its name: a new one is made with this password; a known one must have it.
    public Account Login(string name, string password, out int errCode)
    {
        Account a;
        if (string.IsNullOrEmpty(name))
        {
            errCode = WRONG_PASSWORD;
            return null;
        }
        if (!m_accounts.TryGetValue(name, out a))
        {
            a = new Account { Name = name, Password = password ?? string.Empty };
            m_accounts[name] = a;
        }
        else if (a.Password != (password ?? string.Empty))
        {
            errCode = WRONG_PASSWORD;
            return null;
        }
        errCode = a.Character == null ? NEW_ACCOUNT : HAS_CHARACTER;
        return a;
    }

    public Character CreateCharacter(Account a, string name, int job, out int errCode)
    {
        foreach (Character c in m_characters.Values)
        {
            if (c.Name == name)
            {
                errCode = NAME_TAKEN;
                return null;
            }
        }
        a.Character = new Character { Uid = m_nextUid++, Name = name, Job = job };
        m_characters[a.Character.Uid] = a.Character;
        errCode = 0;
        return a.Character;
    }
}

// The rows of a table file the game ships (Data/ClientProto/FILE beside the program), read once, as the client reads them.
public static class Tables
{
    static readonly Dictionary<Type, object> ms_tables = new Dictionary<Type, object>();

    public static List<T> Rows<T>(string file)
    {
        lock (ms_tables)
        {
            object rows;
            if (!ms_tables.TryGetValue(typeof(T), out rows))
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Data", "ClientProto", file);
                ProtoData<T> data = new ProtoData<T>(File.ReadAllBytes(path));
                List<T> list = new List<T>();
                for (int i = 0; i < data.Count; i++) list.Add(data[i]);
                ms_tables[typeof(T)] = rows = list;
            }
            return (List<T>)rows;
        }
    }
}
