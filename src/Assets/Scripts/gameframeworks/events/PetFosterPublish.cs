/*
 * Publisher named "petfoster" with three events: "refresh" carries a dictionary, a foster level
 * and a pet id, while "info" and "fosterfree" carry no arguments.
 */
using System.Collections.Generic;

public class PetFosterPulisher : EventManager.Publisher
{
    /// <summary>
    /// This constructor is public and the class has no shared Instance, so each caller makes its
    /// own publisher.
    /// </summary>
    public PetFosterPulisher()
    {
    }

    public override string Name { get { return "petfoster"; } }

    public void NotifyGetRefresh(Dictionary<int,int> d, int fosterLevel, int petId)
    {
        Notify("refresh", d, fosterLevel, petId);
    }

    public void NotifyGetInfo()
    {
        Notify("info");
    }

    public void SetPetFosterFree()
    {
        Notify("fosterfree");
    }
}
