-- Tables of the API usage metering (ApiUsageWriterService, UsageReportService), MariaDB/MySQL form.
CREATE TABLE IF NOT EXISTS ApiUsageLog (
    Id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Customer VARCHAR(200) NULL,
    Operation VARCHAR(200) NULL,
    HttpMethod VARCHAR(16) NULL,
    RequestPath VARCHAR(2000) NULL,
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
    Customer VARCHAR(200) NOT NULL,
    Year INT NOT NULL,
    Month INT NOT NULL,
    Operation VARCHAR(200) NULL,
    CallCount BIGINT NOT NULL,
    TotalRequestBytes BIGINT NOT NULL,
    TotalResponseBytes BIGINT NOT NULL,
    GeneratedDateUtc DATETIME(6) NOT NULL,
    UNIQUE KEY UX_ApiUsageMonthly_Key (Customer, Year, Month, Operation)
);
