/*
 * Subclasses OS1Menu without adding any members of its own.
 */
using UnityEngine;

public class OS1Staging : OS1Menu
{
}
