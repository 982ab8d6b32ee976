/*
 * Plain data for a kingdom: name, provinces, gold and population.
 */
using System.Collections.Generic;

public class Kingdom
{
    public string Name;
    public List<Province> Provinces;
    public int Gold;
    public int Population;
}
