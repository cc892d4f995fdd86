/*
 * Records a denied permission request. DDNA gets the permission type and the game location, and FB
 * gets only the type, in the same shape as the asked and granted events.
 */
using System.Collections.Generic;
using UnityEngine;

public class PermissionDeniedData : AnalyticsData
{
    public PermissionType permissionType;
    public PermissionLocation gameLocation;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "permissionDenied";
        eventData.includeLanguageAndLocale = false;
        // The keys are the same as in the asked and granted events, so only eventName tells DDNA
        // which outcome this was.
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
        eventData.eventName = "permission_denied";
        // gameLocation is left out of the FB parameters, so FB only learns which permission was
        // denied.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"permission_type", permissionType.AnalyticsValue}
        };
        return new List<FBEventData> {eventData};
    }
}
