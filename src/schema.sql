-- The tables that the entities name; safe to load twice.
CREATE TABLE IF NOT EXISTS account (
    id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    email VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS activity_stream (
    id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    fk_account INT UNSIGNED,
    obj_data TEXT
);

CREATE TABLE IF NOT EXISTS cms_account_notify (
    id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    fk_account INT UNSIGNED,
    uid_payload CHAR(36),
    uid_handler CHAR(36),
    date_modified DATETIME,
    INDEX ix_account (fk_account),
    INDEX ix_uid_payload (uid_payload),
    INDEX ix_uid_handler (uid_handler),
    INDEX ix_date_modified (date_modified),
    FOREIGN KEY (fk_account) REFERENCES account (id)
);
