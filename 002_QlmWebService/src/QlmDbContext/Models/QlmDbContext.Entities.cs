using System;

namespace QlmDbContext.Models;

// Entity classes that QlmDbContext's sets name and that no file held. Each carries the members its callers use
// and the Id key that EF Core finds by convention.

public class ApiUsageLog
{
    public long Id { get; set; }
    public string? Customer { get; set; }
    public string? Operation { get; set; }
    public string? HttpMethod { get; set; }
    public string? RequestPath { get; set; }
    public DateTime RequestDateUtc { get; set; }
    public int StatusCode { get; set; }
    public long DurationMs { get; set; }
    public long RequestBytes { get; set; }
    public long ResponseBytes { get; set; }
    public string? IpAddress { get; set; }
}

public class ApiUsageMonthly
{
    public long Id { get; set; }
    public string Customer { get; set; } = string.Empty;
    public int Year { get; set; }
    public int Month { get; set; }
    public string? Operation { get; set; }
    public long CallCount { get; set; }
    public long TotalRequestBytes { get; set; }
    public long TotalResponseBytes { get; set; }
    public DateTime GeneratedDateUtc { get; set; }
}

public class AnalyticsInstallsHistory { public int Id { get; set; } }
public class AspnetApplication { public int Id { get; set; } }
public class AspnetMembership { public int Id { get; set; } }
public class AspnetProfile { public int Id { get; set; } }
public class AspnetRole { public int Id { get; set; } }
public class AspnetSchemaVersion { public int Id { get; set; } }
public class QryProduct { public int Id { get; set; } }
public class Query { public int Id { get; set; } }
public class ReleasedLicense { public int Id { get; set; } }
public class ServerProperty { public int Id { get; set; } }
public class Vendor { public int Id { get; set; } }
public class VendorKey { public int Id { get; set; } }
public class VwAspnetApplication { public int Id { get; set; } }
public class VwAspnetMembershipUser { public int Id { get; set; } }
public class VwAspnetProfile { public int Id { get; set; } }
public class VwAspnetRole { public int Id { get; set; } }
