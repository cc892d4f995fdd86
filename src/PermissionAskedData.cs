/*
 * Records that the game asked for a permission. DDNA gets the permission type and the game
 * location, and FB gets only the type. The denied and granted events use the same shape and differ
 * only in their names.
 */
using System.Collections.Generic;
using UnityEngine;

public class PermissionAskedData : AnalyticsData
{
    public PermissionType permissionType;
    public PermissionLocation gameLocation;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "permissionAsked";
        eventData.includeLanguageAndLocale = false;
        // Both values are sent as their AnalyticsValue rather than as the objects.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"permissionType", permissionType.AnalyticsValue},
            {"gameLocation", gameLocation.AnalyticsValue}
        };
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "permission_asked";
        // FB's single parameter is permission_type, so the location of the request is recorded
        // only in DDNA.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"permission_type", permissionType.AnalyticsValue}
        };
        return new List<FBEventData> {eventData};
    }
}
