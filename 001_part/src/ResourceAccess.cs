/*
 * Holds one access grant: the owner kind, the owner id and an integer flag. Extra enum names such
 * as GROUP and USER are aliases of the two values.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

/// <summary> 
/// 리소스 접근권한 정보 구조
/// </summary>
public class ResourceAccess
{
    public enum EnumOwnerType { AccessGroup, DomainUser, Group = AccessGroup, administratorsgroup = AccessGroup, GROUP = AccessGroup, USER = DomainUser };

    public EnumOwnerType OwnerType;
    public Guid OwnerId;
    public int AccessFlag;
}
