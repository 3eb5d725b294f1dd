-- Tables of the API usage metering (ApiUsageWriterService, UsageReportService), MariaDB/MySQL form.
CREATE TABLE IF NOT EXISTS ApiUsageLog (
    Id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Customer TEXT NULL,
    Operation TEXT NULL,
    HttpMethod VARCHAR(16) NULL,
    RequestPath TEXT NULL,
    RequestDateUtc DATETIME(6) NOT NULL,
    StatusCode INT NOT NULL,
    DurationMs BIGINT NOT NULL,
    RequestBytes BIGINT NOT NULL,
    ResponseBytes BIGINT NOT NULL,
    IpAddress VARCHAR(64) NULL,
    INDEX IX_ApiUsageLog_RequestDateUtc (RequestDateUtc)
);

CREATE TABLE IF NOT EXISTS ApiUsageMonthly (
    Id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Customer TEXT NOT NULL,
    Year INT NOT NULL,
    Month INT NOT NULL,
    Operation TEXT NULL,
    CallCount BIGINT NOT NULL,
    TotalRequestBytes BIGINT NOT NULL,
    TotalResponseBytes BIGINT NOT NULL,
    GeneratedDateUtc DATETIME(6) NOT NULL,
    UNIQUE KEY UX_ApiUsageMonthly_Key (Customer, Year, Month, Operation)
);

-- The customer, operation and path are the request's own path segments and path (ApiUsageContextResolver), as long
-- as a request line may be: a value too long for its column would be refused, and as the writer keeps a failed batch to
-- save again, nothing after that request would be metered. TEXT (the unique key above becomes a hash); also widens the
-- columns of an existing database.
ALTER TABLE ApiUsageLog MODIFY Customer TEXT NULL, MODIFY Operation TEXT NULL, MODIFY RequestPath TEXT NULL;
ALTER TABLE ApiUsageMonthly MODIFY Customer TEXT NOT NULL, MODIFY Operation TEXT NULL;
-- The request's method likewise (any token; UPDATEREDIRECTREF, a registered one, has 17 characters, past
-- VARCHAR(16)); the table's model sets no length (nvarchar(max) by EF Core's convention).
ALTER TABLE ApiUsageLog MODIFY HttpMethod TEXT NULL;
