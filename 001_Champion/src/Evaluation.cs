/*
 * Serializable enum of three evaluation categories, numbered zero to two.
 */
using System;

[Serializable]
public enum Evaluation {
    OFFENSE,
    DEFENSE,
    ENTERTAINER,
}
