/*
 * Unity component that stores one integer option ID, exposed through a read-write property.
 */
using UnityEngine;
using Evdebex.GameItem;
using Evdebex.StringTable;

public class GetGearOptionID : MonoBehaviour
{
    private int optionID;

    public int OptionID
    {
        get { return this.optionID; }
        set { this.optionID = value; }
    }
}
