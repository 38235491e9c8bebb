-- Tables the GFP lookup (src/gfp/GFPPoints.cs) reads: default points per alarm code, GFP type
-- and band, and a company's own points. tg_gfp_value is made from its Core.DAO table class.
-- Plainest working form: only the columns the code names.

CREATE TABLE tg_gfp (tg_code BIGINT UNSIGNED NOT NULL, gfp_type VARCHAR(8) NOT NULL, gfp_band TINYINT UNSIGNED NOT NULL, points DECIMAL(10,2) NOT NULL, PRIMARY KEY (tg_code, gfp_type, gfp_band));

CREATE TABLE tg_gfp_comp_points (comp_code VARCHAR(16) NOT NULL, tg_code BIGINT UNSIGNED NOT NULL, gfp_type VARCHAR(8) NOT NULL, gfp_band TINYINT UNSIGNED NOT NULL, points DECIMAL(10,2) NOT NULL, PRIMARY KEY (comp_code, tg_code, gfp_type, gfp_band));
