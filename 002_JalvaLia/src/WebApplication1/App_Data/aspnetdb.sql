-- Mono的SqliteMembershipProvider使用的用户表（App_Data/aspnetdb.sqlite）。
CREATE TABLE IF NOT EXISTS Users (
    pId char(36) PRIMARY KEY,
    Username nvarchar(255) NOT NULL,
    ApplicationName nvarchar(255) NOT NULL,
    Email nvarchar(128),
    Comment nvarchar(128),
    Password nvarchar(255) NOT NULL,
    PasswordQuestion nvarchar(255),
    PasswordAnswer nvarchar(255),
    IsApproved bit,
    LastActivityDate datetime,
    LastLoginDate datetime,
    LastPasswordChangedDate datetime,
    CreationDate datetime,
    IsLockedOut bit,
    LastLockedOutDate datetime,
    FailedPasswordAttemptCount int,
    FailedPasswordAttemptWindowStart datetime,
    FailedPasswordAnswerAttemptCount int,
    FailedPasswordAnswerAttemptWindowStart datetime
);
